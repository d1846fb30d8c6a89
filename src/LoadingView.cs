/*
 * Shows load progress by scaling the bar horizontally. Values are clamped, so 1.4 gives full width
 * and -0.2 gives none.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : AbstractView
{
	public GameObject loadingBar;
	
	public Text loadingBarText;
	
	public void UpdateLoadingBar(float progress)
	{
		Vector3 screenScale = loadingBar.transform.localScale;
		screenScale.x = Mathf.Clamp01(progress);
		loadingBar.transform.localScale = screenScale;
	}
}
