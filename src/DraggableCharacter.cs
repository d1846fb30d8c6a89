/*
 * Draggable paint ball that shows the character for the ball being dragged. It hides both the
 * character and itself on release, and raises BeginDrag and EndDrag around the base drag handling.
 * Drags can also be started or stopped from code by sending synthetic pointer events through the
 * event system.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DraggableCharacter : DraggableSprite
{
	//
	// PROPERTIES
	//

	public AnimatedCharacter yellow;
	public AnimatedCharacter green;
	public AnimatedCharacter blue;
	public AnimatedCharacter red;
	public AnimatedCharacter pink;

	/// <summary>
	/// While false, pointer down and up are ignored entirely, including the base drag state and
	/// events.
	/// </summary>
	public bool dragEnabled = false;

	//
	// DELEGATES
	//

	public delegate void DragAction ();
	public event DragAction BeginDrag;
	public event DragAction EndDrag;

	// Private
	protected AnimatedCharacter _currentCharacter;
	protected Dictionary<string, AnimatedCharacter> _characters;
	/// <summary>
	/// Set by the caller to the id of the touched ball; an empty value skips showing a character on
	/// pointer down.
	/// </summary>
	public string currentName = string.Empty;

	//
	// LIFECYCLE
	//

	protected void Awake ()
	{
		CreateCharacterDictionary ();
	}

	//
	// PUBLIC METHODS
	//

	public void ShowCharacter(string characterId)
	{
		// The id must be a key added in CreateCharacterDictionary; otherwise the dictionary lookup
		// throws.
		_currentCharacter = _characters [characterId];
		_currentCharacter.gameObject.SetActive (true);
		_currentCharacter.Drag ();
	}

	public void HideCharacter()
	{
		if(_currentCharacter != null)
		{
			_currentCharacter.gameObject.SetActive (false);
			_currentCharacter = null;
		}

		// Deactivates the whole draggable, not just the character, so it must be re-enabled before
		// the next drag.
		gameObject.SetActive (false);
	}

	public override void OnPointerDown (UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (!dragEnabled)
			return;

		base.OnPointerDown (eventData);

		// Bring the character in on draggable touch
		if(currentName != string.Empty)
			ShowCharacter (currentName);

		if (BeginDrag != null)
			BeginDrag ();
	}

	public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (!dragEnabled)
			return;

		base.OnPointerUp (eventData);
				
		HideCharacter ();

		if (EndDrag != null)
			EndDrag ();
	}

	/// <summary>
	/// Sends pointer-down through the event system to this object, so OnPointerDown runs and still
	/// respects dragEnabled.
	/// </summary>
	public void ForceStartDragging()
	{
		// Construct a pointer event
		UnityEngine.EventSystems.PointerEventData pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);

		pointer.eligibleForClick = true;
		pointer.pointerPress = this.gameObject;

		pointer.pointerPress = null;
		pointer.Use ();
		ExecuteEvents.Execute(this.gameObject, pointer, ExecuteEvents.pointerDownHandler);
	}

	public void ForceStopDragging()
	{
		// Construct a pointer event
		UnityEngine.EventSystems.PointerEventData pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);

		// Likewise runs OnPointerUp, which hides the draggable and raises EndDrag.
		ExecuteEvents.Execute(this.gameObject, pointer, ExecuteEvents.pointerUpHandler);
	}

	//
	// PROTECTED METHODS
	//

	/*
	 * This creates the dictionary of characters for quick reference
	 */
	protected void CreateCharacterDictionary()
	{
		// Keys match the ball ids, so currentName can be used directly for lookups.
		_characters = new Dictionary<string, AnimatedCharacter>();
		_characters.Add ("yellow", yellow);
		_characters.Add ("green", green);
		_characters.Add ("blue", blue);
		_characters.Add ("red", red);
		_characters.Add ("pink", pink);
	}
}
