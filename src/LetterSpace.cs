/*
 * Empty slot in the letter area where a tile rests before it is played. Init caches its
 * RectTransform, and SetNewParent keeps local transform values.
 */
using UnityEngine;
using UnityEngine.UI;

public class LetterSpace : AbstractKeyboardObject
{
	protected RectTransform _rectTransform;

	public override keyObj objType { get{ return keyObj.LetterSpace; } }
	public override RectTransform rectTransform { get{ return _rectTransform; } }

	public override void Init()
	{
		_rectTransform = gameObject.GetComponent<RectTransform>();
	}

	public override void SetNewParent( GameObject newParent )
	{
		gameObject.transform.SetParent( newParent.transform as Transform, false );

		return;
	}
}
