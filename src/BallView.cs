/*
 * Builds one paint-ball button for each entry in _ballData. Each button sits inside a placeholder
 * child of this view and holds the character prefab that matches the entry's id. Button presses
 * are passed on through PaintBallButtonPressed and OnButtonEntered. Placeholders whose id is in
 * the used list are hidden, and a scale highlight marks the one selected ball. Coroutines play
 * jump-in, celebrate and star-exit animations one ball at a time, in data order, with sound cues.
 * The jump-in run ends by raising JumpInFinished and unlocking BallButtonPressed, and both it and
 * the celebrate run wait on _ballViewsReady until Start has built the buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BallView : ButtonContainerView
{
	//
	// PROPERTIES
	//

	public GameObject _ballPlaceholderPrefab;
	public Button _ballButtonPrefab;

	public PaintBallJSON[] _ballData;
	/// <summary>
	/// Stays false until StaggeredJumpIn completes; until then BallButtonPressed ignores presses.
	/// </summary>
	public bool isInteractable = false;

	[Header("Character Prefabs")]
	public AnimatedCharacter blue;
	public AnimatedCharacter green;
	public AnimatedCharacter pink;
	public AnimatedCharacter red;
	public AnimatedCharacter yellow;

	// Private
	protected Button _currentBallButton;
	/// <summary>
	/// Set true only at the end of InitBallView; the jump-in and celebrate coroutines spin on it so
	/// they never touch an empty _ballViews.
	/// </summary>
	protected bool _ballViewsReady;
	protected string _selectedBallName = string.Empty;
	/// <summary>
	/// Ids of balls whose placeholders are hidden; UpdateBallDisplay replaces it with the caller's
	/// list object rather than copying it.
	/// </summary>
	protected List<string> _usedBalls = new List<string>();
	/// <summary>
	/// Holds the button objects, not their placeholders, in _ballData order; this is the order used
	/// by the staggered animations.
	/// </summary>
	protected List<GameObject> _ballViews = new List<GameObject>();

	//
	// DELEGATES
	//

	public delegate void EventDelegate (BaseEventData baseEvent);
	public event SoundAction OnSoundTriggered;
	public delegate void SoundAction (string soundName);
	public event PaintballAction OnButtonEntered;
	public delegate void PaintballAction (GameObject characterButton);
	public event PaintballAction PaintBallButtonPressed;
	public event EventAction JumpInFinished;

	//
	// LIFECYCLE
	//

	private void Start ()
	{
		_ballViewsReady = false;
		InitBallView ();
		_selectedBallName = string.Empty;
		SetBallViewStates();
	}

	private void Update ()
	{
		
	}

	//
	// PUBLIC METHODS
	//

	public void Reset()
	{
		_usedBalls.Clear ();

		// Children here are the placeholders, so every used ball is shown again and its character,
		// found under the placeholder's button, is reset.
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild (i);
			child.gameObject.SetActive (true);
			child.GetComponentInChildren<Button> ().GetComponentInChildren<AnimatedCharacter> ().Reset ();
		}

		_selectedBallName = string.Empty;
		SetBallViewStates ();
	}

	public void InitBallView ()
	{
		// Each id must be one of the five colour names handled by GetCharacterByColour; any other
		// id gives a null character and the Instantiate of its gameObject below fails.
		for(int i = 0; i < _ballData.Length; i++)
		{
			PaintBallJSON jsonData = _ballData [i];

			// work out the colour
			Color colour;
			colour = new Color ();
			ColorUtility.TryParseHtmlString (jsonData.hexCode, out colour);

			// make a holding GO
			GameObject ballPlaceholder = Instantiate (_ballPlaceholderPrefab, Vector3.zero, Quaternion.identity);
			// Placeholder and button both take the data id as their name; UpdateBallDisplay,
			// ShowCharacter and SetBallViewStates find balls by these names.
			ballPlaceholder.name = jsonData.id;
			ballPlaceholder.transform.SetParent (gameObject.transform);
			RectTransform ballPlaceholderTransform = ballPlaceholder.GetComponent<RectTransform> ();
			ballPlaceholderTransform.localScale = new Vector3 (1, 1, 1);

			// make the ball
			Button ball = Instantiate (_ballButtonPrefab);
			ball.name = jsonData.id;
			ball.transform.SetParent (ballPlaceholder.transform);
			_ballViews.Add (ball.gameObject);

			// choose the character for the fill
			AnimatedCharacter character = GetCharacterByColour (jsonData.id);

			// make the fill
			GameObject fill = Instantiate (character.gameObject, ball.transform);

			// fix the scale
			RectTransform ballRectTransform = ball.GetComponent<RectTransform> ();
			ballRectTransform.localScale = new Vector3 (1, 1, 1);

			// wire up the ball to deal with mouseDowns
			PaintballButton paintBallButton = ball.GetComponent<PaintballButton> ();
			paintBallButton.character = character;
			paintBallButton.OnButtonDown += OnPaintballButtonEntered;

			// if the ball has been selected in the pass, set it inactive
			if(_usedBalls.Contains(ballPlaceholder.name))
			{
				// Covers UpdateBallDisplay having run before Start, when there were no children
				// yet to hide.
				ballPlaceholder.SetActive (false);
			}
		}

		_ballViewsReady = true;
	}

	public void UpdateBallDisplay (List<string> usedBalls)
	{
		_usedBalls = usedBalls;

		// Only hides; children not in the list keep their current state, so re-showing a ball
		// needs Reset.
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild (i);
			if(usedBalls.Contains (child.name))
			{
				child.gameObject.SetActive (false);
			}
		}

		// Unity cannot start a coroutine on an inactive object. Stopping by name first means
		// repeated calls restart the one-second wait, giving one JumpInFinished instead of
		// several.
		if (gameObject.activeInHierarchy)
		{
			StopCoroutine ("SlightDelay");
			StartCoroutine ("SlightDelay");
		}
	}

	public void CharacterJumpIn()
	{
		StartCoroutine (StaggeredJumpIn ());
	}

	public void CharacterStars()
	{
		StartCoroutine (StaggeredStars ());
	}

	public void CharacterStarsOut()
	{
		StartCoroutine (StaggeredStarsOut ());
	}

	public void ShowCharacter(bool show, string characterId)
	{
		// Matches the first button with this id and scales it to zero or one, hiding it without
		// deactivating it, so the placeholder stays in the layout.
		foreach(GameObject holder in _ballViews)
		{
			if (holder.name == characterId)
			{
				Button button = holder.GetComponent<Button> ();
				button.transform.localScale = show ? Vector3.one : Vector3.zero;
				return;
			}
		}
	}	

	/// <summary>
	/// Returns the first placeholder, not its button, that is active in the hierarchy. It returns
	/// null when all are hidden or this view itself is inactive.
	/// </summary>
	public GameObject GetActiveButton()
	{
		foreach(Transform child in gameObject.transform)
		{
			if(child.gameObject.activeInHierarchy)
			{
				return child.gameObject;
			}
		}

		return null;
	}

	//
	// PROTECTED METHODS
	//

	private void OnPaintballButtonEntered (GameObject characterButton)
	{
		// A button-down on any ball raises both events with the same button object.
		if (OnButtonEntered != null)
			OnButtonEntered (characterButton);

		if (PaintBallButtonPressed != null)
			PaintBallButtonPressed (characterButton);
	}

	public void BallButtonPressed(BaseEventData eventData)
	{
		if (!isInteractable)
			return;

		// Pressing the selected ball again clears the selection; the new state is then applied as
		// scale.
		SetSelectedBall (eventData.selectedObject.name);
		SetBallViewStates ();

		if (PaintBallButtonPressed != null)
			PaintBallButtonPressed (eventData.selectedObject);
	}

	//
	// PRIVATE METHODS
	//

	public AnimatedCharacter GetCharacterByColour(string colour)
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
		// Toggle: pressing "red" on an empty selection stores "red", and pressing "red" again
		// stores the empty string, so no ball is highlighted.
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
		foreach(GameObject holder in _ballViews)
		{
			// Only x and y change, so z scale is kept; the selected ball is drawn at 1.4 times and
			// all others at 1.
			Vector3 newScale = holder.transform.localScale;

			if(holder.name == _selectedBallName)
			{
				newScale.x = 1.4f;
				newScale.y = 1.4f;
			}
			else
			{
				newScale.x = 1;
				newScale.y = 1;
			}

			holder.transform.localScale = newScale;
		}
	}

	//
	// COROUTINES
	//

	IEnumerator StaggeredJumpIn()
	{
		while (!_ballViewsReady)
			yield return null;

		// Sound numbering starts at 2 and advances only for active characters. With three balls
		// where the second is hidden, the cues are Character_Enter2 then Character_Enter3.
		int characterNumber = 2;

		foreach (GameObject ballView in _ballViews)
		{
			AnimatedCharacter character = ballView.GetComponentInChildren<AnimatedCharacter> ();
			character.JumpIn ();

			if (character.gameObject.activeInHierarchy && OnSoundTriggered != null)
			{
				OnSoundTriggered.Invoke ("Character_Enter" + characterNumber.ToString());
				characterNumber++;
			}
			// The half-second gap applies to hidden balls too, so n balls take 0.5n seconds plus
			// the final one-second wait.
			yield return new WaitForSeconds (0.5f);
		}

		yield return new WaitForSeconds (1f);

		if (JumpInFinished != null)
			JumpInFinished ();

		isInteractable = true;
	}

	IEnumerator StaggeredStars()
	{
		while (!_ballViewsReady)
			yield return null;

		// Celebrate numbering starts at 1 and, as in jump-in, skips inactive characters; each cue
		// plays 0.8 seconds after its celebrate starts.
		int characterNumber = 1;

		foreach (GameObject ballView in _ballViews)
		{
			AnimatedCharacter character = ballView.GetComponentInChildren<AnimatedCharacter> ();
			character.Celebrate ();
			yield return new WaitForSeconds (0.8f);

			if (character.gameObject.activeInHierarchy && OnSoundTriggered != null)
			{
				OnSoundTriggered.Invoke ("Burst_To_Star" + characterNumber.ToString());
				characterNumber++;
			}
		}

		yield return new WaitForSeconds (1f);

		// Chains straight into the star-exit sequence one second after the last cue.
		CharacterStarsOut ();
	}

	IEnumerator StaggeredStarsOut()
	{
		// This sequence does not wait on _ballViewsReady, and every active character plays the
		// same cue.
		foreach (GameObject ballView in _ballViews)
		{
			AnimatedCharacter character = ballView.GetComponentInChildren<AnimatedCharacter> ();
			character.StarExit ();
			yield return new WaitForSeconds (0.8f);

			if (character.gameObject.activeInHierarchy && OnSoundTriggered != null)
			{
				OnSoundTriggered.Invoke ("Category_Complete_Text");
			}
		}
	}

	IEnumerator SlightDelay()
	{
		yield return new WaitForSeconds (1);	

		if (JumpInFinished != null)
			JumpInFinished ();
	}
}
