/*
 * Button wrapper that raises OnButtonEntered or OnButtonDown with its own GameObject, so listeners
 * can tell which character button fired.
 */
using UnityEngine;
public class PaintballButton : AbstractView
{
	public delegate void PaintballAction( GameObject characterButton );
	public event PaintballAction OnButtonEntered;
	public event PaintballAction OnButtonDown;

	public AnimatedCharacter character;

	public void Entered()
	{
		if( OnButtonEntered != null )
		{
			OnButtonEntered( gameObject );
		}
	}

	public void Down()
	{
		if( OnButtonDown != null )
		{
			OnButtonDown( gameObject );
		}
	}
}
