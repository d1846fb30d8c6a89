/*
 * Popup view that declares its own ButtonPressed, hiding the base event. Pressing a button reports
 * popupType instead of a button name, and Close raises PopupDismissed.
 */
using UnityEngine.UI;

public class SimplePopupView : SimpleButtonView
{
	public Text titleText;
	public Text messageText;
	public Button confirmButton;
		
	public string popupType;

	public new event ButtonAction ButtonPressed;
	public new event EventAction PopupDismissed;

	public override void PressButton(string name)
	{
		if (ButtonPressed != null) ButtonPressed(popupType);
	}
	
	public void Close()
	{
		if (PopupDismissed != null) PopupDismissed();
	}
}
