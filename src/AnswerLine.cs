/*
 * Holds one row of answer spaces. Init caches its RectTransform, and SetNewParent reparents the
 * row while keeping its local position, rotation and scale rather than its world ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnswerLine : AbstractKeyboardObject
{
	protected RectTransform _rectTransform;

	public override keyObj objType { get{ return keyObj.AnswerLine; } }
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
