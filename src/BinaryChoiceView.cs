/*
 * Popup view that reports a yes/no answer, tagged with popupType, and a close request to
 * subscribers through events.
 */
using UnityEngine;
using UnityEngine.UI;

public class BinaryChoiceView : AbstractView
{
	//
	// PROPERTIES
	//

	public Text titleText;
	public Text messageText;
	public string popupType;

	//
	// DELEGATES
	//

	public event BinaryAction BinaryChoiceMade;
	public event EventAction PopupDismissed;

	//
	// PUBLIC METHODS
	//

	public virtual void BinaryChoice(bool choice)
	{
		if (BinaryChoiceMade != null)
			BinaryChoiceMade (popupType, choice);
	}

	public void Close()
	{
		if (PopupDismissed != null)
			PopupDismissed ();
	}
}
