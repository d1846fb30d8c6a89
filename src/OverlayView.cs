/*
 * Shows or hides the shared header and footer independently of each other.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlayView : AbstractView
{
	public GameObject header;
	
	public GameObject footer;
	
	void Start ()
	{
	
	}
	
	public void ToggleHeaderFooter(bool showHeader, bool showFooter)
	{
		header.SetActive(showHeader);
		footer.SetActive(showFooter);
	}
}
