/*
 * Settings popup view that forwards its button presses, both sliders' value changes and its close
 * action as events to any subscribers, and switches which login buttons are visible. On Start it
 * labels the service button from the current social authentication state and subscribes to the
 * music and sound sliders.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuView : SimpleAnimatedView
{
	public SimpleSliderView musicSlider;
	public SimpleSliderView sfxSlider;
	public Button facebookLoginButton;
	public Button facebookLogoutButton;
	public Button serviceLogoutButton;

	public event AbstractView.ButtonAction OnButtonPressed;
	public event AbstractView.SliderAction OnSliderChanged;
	public event AbstractView.EventAction PopupDismissed;

	void Start()
	{
		SetGooglePlayLoginButton(Social.localUser.authenticated);
		
		musicSlider.ValueUpdated += ChangeSlider;
		sfxSlider.ValueUpdated += ChangeSlider;
	}

	public void HideFBButton()
	{
		facebookLoginButton.gameObject.SetActive(false);
		facebookLogoutButton.gameObject.SetActive(false);
	}

	public void SetFBButtonState(bool isLoggedIntoFacebook)
	{
		facebookLoginButton.gameObject.SetActive(!isLoggedIntoFacebook);
		facebookLogoutButton.gameObject.SetActive(isLoggedIntoFacebook);
	}

	public void SetGooglePlayLoginButton(bool a_isLoggedIn)
	{
		// Sets the label of the first Text found under the button; the button stays visible in
		// both states.
		serviceLogoutButton.GetComponentInChildren<Text>().text = a_isLoggedIn ? "GOOGLE LOGOUT" : "GOOGLE LOGIN";
	}

	public void PressButton(string buttonId)
	{
		if (OnButtonPressed != null) OnButtonPressed(buttonId);
	}

	/// <summary>
	/// Also serves as the handler for both sliders, so the slider's own id tells subscribers which
	/// one changed.
	/// </summary>
	public void ChangeSlider(string id, float value)
	{
		if (OnSliderChanged != null) OnSliderChanged(id, value);
	}

	public void Close()
	{
		if (PopupDismissed != null) PopupDismissed();
	}

}
