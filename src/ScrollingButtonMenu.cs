/*
 * Menu that parents child views into the scroll content and relays each child's ButtonPressed name
 * through ChildButtonPressed. AddView expects children derived from SimpleButtonView.
 */
using UnityEngine.UI;

public class ScrollingButtonMenu : SimpleButtonView, IMenu
{
	public event ButtonAction ChildButtonPressed;
	
	public ScrollRect contentContainer;
	
	void Start()
	{
	
	}
	
	public void AddView(IView childView)
	{
		childView.gameObject.transform.SetParent(contentContainer.content.transform);
		(childView as SimpleButtonView).ButtonPressed += OnChildViewButtonPressed;
	}
	
	public void OnChildViewButtonPressed(string buttonName)
	{			
		if(ChildButtonPressed != null)
		{
			ChildButtonPressed(buttonName);
		}
	}
}
