/*
 * Builds a single paint-ball button from firstBallData under buttonLocation and fills it with the
 * matching character. Presses are passed on through PaintBallButtonPressed and OnButtonEntered,
 * and the ball is highlighted by scale when selected. A jump-in coroutine waits for Start to
 * finish before animating the ball and playing the first entry sound.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FirstBallView : ButtonContainerView
{
	//
	// PROPERTIES
	//

	public Text textArea;

	public PaintBallJSON firstBallData;

	public Button firstBallButtonPrefab;
	public GameObject buttonLocation;
	public SimpleAnimatedView speechBubble;


	[Header("Character Prefabs")]
	public AnimatedCharacter blue;
	public AnimatedCharacter green;
	public AnimatedCharacter pink;
	public AnimatedCharacter red;
	public AnimatedCharacter yellow;

	// Private
	protected GameObject _ballButton;
	/// <summary>
	/// False until Start has built the ball; JumpIn waits on it so CharacterJumpIn may be called
	/// earlier.
	/// </summary>
	protected bool _viewReady;
	protected string _selectedBallName = string.Empty;

	//
	// DELEGATES
	//

	public delegate void EventDelegate (BaseEventData baseEvent);
	public event SoundAction OnSoundTriggered;
	public delegate void SoundAction (string soundName);
	public event PaintballAction OnButtonEntered;
	public delegate void PaintballAction (GameObject characterButton);
	public event PaintballAction PaintBallButtonPressed;

	//
	// LIFECYCLE
	//

	private void Start ()
	{
		_viewReady = false;

		// work out the colour
		Color colour;
		colour = new Color ();
		ColorUtility.TryParseHtmlString (firstBallData.hexCode, out colour);
		
		// make the ball
		Button ball = Instantiate (firstBallButtonPrefab);
		// Named after the data id, which SetBallViewStates compares with the selected name.
		ball.name = firstBallData.id;
		ball.transform.SetParent (buttonLocation.transform);
		ball.transform.localPosition = new Vector3(0,0,0);

		_ballButton = ball.gameObject;

		// choose the character for the fill
		AnimatedCharacter character = GetCharacterByColour (firstBallData.id);

		// make the fill
		GameObject fill = Instantiate (character.gameObject, ball.transform);

		// wire up the ball to deal with mouseDowns
		PaintballButton paintBallButton = ball.GetComponent<PaintballButton> ();
		paintBallButton.character = character;
		paintBallButton.OnButtonDown += OnPaintballButtonEntered;

		// Clears any selection and applies normal scale to the new ball.
		Reset ();
		_viewReady = true;
	}

	private void Update ()
	{
		
	}

	//
	// PUBLIC METHODS
	//

	public void Reset(bool isTutorial = false)
	{
		_selectedBallName = string.Empty;
		SetBallViewStates();
	}

	public void BallButtonPressed(BaseEventData eventData)
	{
		Debug.Log (eventData);

		// Unlike the multi-ball view there is no interactable check, and the event always carries
		// _ballButton rather than the pressed object.
		SetSelectedBall (eventData.selectedObject.name);
		SetBallViewStates ();

		if (PaintBallButtonPressed != null)
			PaintBallButtonPressed (_ballButton);
		
	}

	public void CharacterJumpIn()
	{
		StartCoroutine (JumpIn ());
	}

	public void ShowCharacter(bool show)
	{
		// Scales to zero instead of deactivating, so the ball keeps its place.
		_ballButton.transform.localScale = show ? Vector3.one : Vector3.zero;
	}

	//
	// PRIVATE METHODS
	//

	private void OnPaintballButtonEntered (GameObject character) 
	{
		if (OnButtonEntered != null)
			OnButtonEntered (character);
				
		// Both events fire for a button-down, and the press event always passes _ballButton.
		if (PaintBallButtonPressed != null)
			PaintBallButtonPressed (_ballButton);
	}

	private AnimatedCharacter GetCharacterByColour(string colour)
	{
		AnimatedCharacter character = null;
		switch(colour)
		{
		case "blue":
			character = blue;
			break;
		case "green":
			character = green;
			break;
		case "pink":
			character = pink;
			break;
		case "red":
			character = red;
			break;
		case "yellow":
			character = yellow;
			break;
		}

		return character;
	}

	private void SetSelectedBall(string ballName)
	{
		if(_selectedBallName == ballName)
		{
			_selectedBallName = string.Empty;
		}
		else
		{
			_selectedBallName = ballName;
		}
	}

	private void SetBallViewStates()
	{				
		// Reset can run before Start creates the ball; this check skips scaling until then.
		if (_ballButton)
		{
			Vector3 newScale = _ballButton.transform.localScale;

			// Selected ball is drawn at 1.4 times in x and y; z keeps its current value.
			if (_ballButton.name == _selectedBallName)
			{
				newScale.x = 1.4f;
				newScale.y = 1.4f;
			}
			else
			{
				newScale.x = 1;
				newScale.y = 1;
			}

			_ballButton.transform.localScale = newScale;
		}
	}

	IEnumerator JumpIn()
	{
		while (!_viewReady)
			yield return null;
		
		AnimatedCharacter character = _ballButton.GetComponentInChildren<AnimatedCharacter> ();
		character.JumpIn ();

		if (character.gameObject.activeInHierarchy && OnSoundTriggered != null)
		{
			// With only one ball the entry cue is always number 1.
			OnSoundTriggered.Invoke ("Character_Enter1");				
		}		
	}
}
