/*
 * Base for scrolling lists. It holds the ScrollRect and relays child button names through
 * ChildButtonPressed by way of an overridable handler.
 */
using UnityEngine.UI;

public class ScrollingContentView : SimpleButtonView
{
	public event ButtonAction ChildButtonPressed;
	
	public ScrollRect contentContainer;
	
	void Start()
	{
	
	}

	protected virtual void OnChildViewButtonPressed (string buttonName)
	{
		if (ChildButtonPressed != null)
		{
			ChildButtonPressed (buttonName);
		}
	}
}
