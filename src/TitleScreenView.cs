/*
 * Title screen view that toggles the connecting popup and hides the Facebook button and prompt
 * once logged in. It forwards child view button names through its own ChildButtonPressed event.
 */
using UnityEngine;

public class TitleScreenView : SimpleButtonView
{
	public GameObject connectingPopup;
	public GameObject startButton;
	public GameObject facebookButton;
	public UnityEngine.UI.Text loginText;

	public new event ButtonAction ChildButtonPressed;
	
	void Start()
	{

	}
	
	void Update()
	{

	}

	public void ShowConnectingPopup(bool show)
	{
		connectingPopup.SetActive(show);
	}

	public void SetFacebookLoginStatus(bool isLoggedIn)
	{
		facebookButton.SetActive(!isLoggedIn);
		loginText.gameObject.SetActive(!isLoggedIn);
	}

	public void OnChildViewButtonPressed(string buttonName)
	{
		if(ChildButtonPressed != null) ChildButtonPressed(buttonName);
	}
}
