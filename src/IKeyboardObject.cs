/*
 * Contract for board pieces: a type tag, a RectTransform, setup and reparenting.
 */
using UnityEngine;

public interface IKeyboardObject
{
	AbstractKeyboardObject.keyObj objType { get; }

	RectTransform rectTransform { get; }

	void Init();

	void SetNewParent( GameObject newParent );
}
