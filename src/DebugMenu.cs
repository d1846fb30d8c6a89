/*
 * Debug panel that places child views inside its scroll area and passes their slider and button
 * events on to its own subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMenu : AbstractView, IMenu
{
	//
	// PROPERTIES
	//

	public ScrollRect contentContainer;

	//
	// OVERRIDES
	//

	public event ButtonAction ButtonPressed;
	public event SliderAction SliderChanged;

	public void AddView(IView childView)
	{
		// Parents the child under the scroll content so it scrolls with the list.
		childView.gameObject.transform.SetParent (contentContainer.content);
	}

	public void OnChildSliderChanged(string id, float value)
	{
		if (SliderChanged != null)
			SliderChanged (id, value);
	}

	public void OnChildButtonPressed(string name)
	{
		if (ButtonPressed != null)
			ButtonPressed (name);
	}
}
