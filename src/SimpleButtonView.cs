/*
 * Button view that raises ButtonPressed with its configured id and ignores the name passed in.
 */
using UnityEngine;

public class SimpleButtonView : AbstractView
{
	public string id;
	
	public event ButtonAction ButtonPressed;

	public virtual void PressButton(string buttonName)
	{
		if (ButtonPressed != null) ButtonPressed(id);
	}
}
