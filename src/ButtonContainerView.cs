/*
 * Base view that passes a named button press on to ButtonPressed subscribers.
 */
using UnityEngine;

public class ButtonContainerView : AbstractView
{
	//
	// DELEGATES
	//

	public event ButtonAction ButtonPressed;

	//
	// PUBLIC METHODS
	//

	public virtual void PressButton(string buttonName)
	{
		if (ButtonPressed != null)
			ButtonPressed (buttonName);
	}
}
