using UnityEngine;
using UnityEngine.EventSystems;

public class DraggableSprite : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	//
	// PROPERTIES
	//

	public Transform lowerLimitTransform;

	public float selectedScale = 1.2f;
	public float followSpeed = 5.0f;
	public float lowerLimitSoftness = 0.2f;

	public bool isDragging
	{
		get{
			return _isDragging;
		}
	}

	// Private
	protected bool _isDragging = false;
	protected Vector3 cursorPosition;
	protected Vector3 lerpedPosition;

	//
	// LIFECYCLE
	//

	protected virtual void Start ()
	{
		// Starts the cursor at the sprite's own position so it does not jump on the first Update.
		cursorPosition = Camera.main.WorldToScreenPoint(transform.position);
	}

	private void Update ()
	{
		if (_isDragging)
		{
			// Increase the scale of the ball on drag
			transform.localScale = new Vector3(selectedScale, selectedScale, 1);

			// Touch input only; with no touches cursorPosition keeps its last value and the sprite
			// settles there.
			GetPointerPosition();
		}
		else
		{
			transform.localScale = new Vector3(1, 1, 1);
		}

		// Convert the screen coordinates
		Vector3 newPos = Camera.main.ScreenToWorldPoint(cursorPosition);

		// Check the lower limit is defined
		if (lowerLimitTransform != null)
		{
			// Below the limit the sprite sinks by only a fraction of the overshoot; with softness
			// 0.2, a point 1 unit below the limit is held at 0.2 below.
			if (newPos.y < lowerLimitTransform.position.y)
			{
				float d = Mathf.Abs (lowerLimitTransform.position.y - newPos.y);

				newPos.y = lowerLimitTransform.position.y - (d * lowerLimitSoftness);
			}
		}

		// Lerp the potition
		lerpedPosition = Vector3.Lerp(transform.position, newPos, (Time.deltaTime * followSpeed));
		lerpedPosition.z = 0.0f;		// Hack to fix the Z, since this is a 2D game
		gameObject.transform.position = lerpedPosition;
	}	

	//
	// PUBLIC METHODS
	//

	/*
	 * This is the TouchDown call from the IPointer handler.
	 * It is public so we can override it (see DraggableCharacter)
	 */
	public virtual void OnPointerDown (PointerEventData eventData)
	{
		_isDragging = true;
	}

	/*
	 * This is the TouchUp call from the IPointer handler.
	 * It is public so we can override it (see DraggableCharacter)
	 */
	public virtual void OnPointerUp(PointerEventData eventData)
	{
		_isDragging = false;
	}	

	/*
	 * Call this to reset
	 */
	public void ResetToPostion(Vector3 position)
	{
		// Both the target and the sprite move, so Update's lerp does not drag it back from the old
		// cursor.
		cursorPosition = Camera.main.WorldToScreenPoint (position);
		gameObject.transform.position = position;
	}

	//
	// PRIVATE METHODS
	//

	/*
	 * Updates the cursorPosition from the first touch.
	 * _isDragging is most important, but you need the cursorPosition to be up to date for the initial frame
	 */
	protected void GetPointerPosition() 
	{
		// Get all input
		if (Input.touchCount > 0)
		{
			// Only do it for the first touch
			cursorPosition = Input.GetTouch (0).position;
		}
	}
}
