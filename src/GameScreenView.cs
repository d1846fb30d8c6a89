using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/**
 * The main Game Screen view.
 * This view should :
 * - Setup the Draggable and the two Ballviews
 * - Forward the *pressed* actions for the firstBall and the ballview
 * - Do the stars after a complete silhouette sequence
 */


public class GameScreenView : AbstractAnimatedView
{
	//
	// PROPERTIES
	//
	public LetterTilesView letterTilesView;		// Keep this around, since it owns the input handling, it may be dangerous in hiding it

	public BallView ballView;
	public FirstBallView firstBallView;

	public DraggableCharacter draggable;

	public RectTransform safeRect;

	public GameObject hintButtons;

	public Image silhouwhatSprite;
	public Text bannerText;

	public GameObject shareBTNAndroid;
	public GameObject shareBTNIos;

	//
	// DELEGATES
	//

	public delegate void PaintAction (Vector3 position);
	public event PaintAction OnPaintballDropped;

	public event EventAction OnCorrectAnswerAnimationComplete;
	public event EventAction OnContinueAnimationComplete;

	public event ButtonAction OnButtonPressed;

	public delegate void PaintballAction (GameObject characterButton);
	public event PaintballAction OnPaintballPressed;

	public event Action OnSharePressed;

	//
	// LIFECYCLE
	//

	private void Start()
	{
		// Setup character selection press
		firstBallView.PaintBallButtonPressed += OnPaintballTouched;
		ballView.PaintBallButtonPressed += OnPaintballTouched;

		// Setup draggable
		draggable.BeginDrag += OnBeginDrag;
		draggable.EndDrag += OnEndDrag;

		// The Android share button is always shown and the iOS one hidden, whatever the platform.
		shareBTNAndroid.SetActive(true);
		shareBTNIos.SetActive(false); 
	}

	// Need to brace this for touches only
	protected bool isTouchUp = false;
	private string _shareURL = string.Empty;

	public string SharingLink {
		set {
			_shareURL = value;
		}
	}

	private void Update()
	{
		// Phase is checked only for the first touch; with no touches the previous value stays.
		if (Input.touchCount > 0)
			isTouchUp = Input.GetTouch(0).phase == TouchPhase.Ended;

		if(isTouchUp)
		{
			//Kill the drag early
			draggable.ForceStopDragging();
			isTouchUp = false;
		}
	}

	//
	// PUBLIC METHODS
	//

	public void OnHintPressed()
	{
		if (OnButtonPressed != null)
			OnButtonPressed ("hint");
	}

	public void OnClearPressed()
	{
		if (OnButtonPressed != null)
			OnButtonPressed ("clear");
	}

	public void OnContinuePressed()
	{
		if (OnButtonPressed != null)
			OnButtonPressed ("continue");
	}

	public void OnPaintballTouched(GameObject characterButton)
	{
		// Notify the parent of selected character
		if (OnPaintballPressed != null)
			OnPaintballPressed (characterButton);

		// Perfrom local impleneatation
		OnPaintballEntered (characterButton);
	}	

	public void Share() {
		if(OnSharePressed != null) {
			OnSharePressed();
		}

		// An empty sharing link leaves the URL blank in the message text.
		string withText = "Any clue what this is? ";
		string url = "Download Sticker Splat Legends at " + _shareURL + " #stickersplat";
		string file = "screenshot.png";
		
		NativeShare.ShareScreenshotWithText(this, withText, url, file);
		
	}

	public void OnFBSharePressed()
	{
		if (OnButtonPressed != null)
			OnButtonPressed ("fbshare");
	}

	//
	// PRIVATE METHODS
	//

	//
	// I am not sure it is right that the GameScreenView listens to
	// OnPaintballPressed and actions it. This should be responsibility of the mediator I think
	//
	public void OnPaintballEntered(GameObject characterButton)
	{
		// Turn on the Draggable
		draggable.gameObject.SetActive(true);

		// Position the Draggable on the touched character
		draggable.ResetToPostion (characterButton.transform.position);

		// Track the ball name for later
		draggable.currentName = characterButton.name;

		// Force the DraggableSprite to start dragging
		draggable.ForceStartDragging();
	}

	public void SetDraggableEnabled(bool enable)
	{
		draggable.dragEnabled = enable;
	}

	//
	// PROTECTED METHODS
	//

	public override void HandleAnimationEvent (string value)
	{
		switch (value)
		{
		case "continue":
			if (OnCorrectAnswerAnimationComplete != null)
				OnCorrectAnswerAnimationComplete ();

			// Stars start after listeners are told the correct-answer animation ended.
			ballView.CharacterStars ();
			break;
		case "finish":
			if (OnContinueAnimationComplete != null)
				OnContinueAnimationComplete ();
			break;
		default:
			break;
		}
	}

	//
	// NOTE: These could go in there own class if needs be, they are transistion marshals to the views, but
	// I think we don't want to influence them externally, so they are stuck here for the time being
	//

	protected void OnBeginDrag()
	{
		// Check this is enabled, becuase we will either get a FBV or a BV being drag source
		if(firstBallView.isActiveAndEnabled)
			firstBallView.ShowCharacter(false);

		if(ballView.isActiveAndEnabled)
			ballView.ShowCharacter(false, draggable.currentName);
	}

	protected void OnEndDrag()
	{
		// Notify of position being dropped at
		if (OnPaintballDropped != null)
		{
			// Screen position is computed before the check and passed to listeners only if the
			// drop lies inside safeRect.
			Vector3 paintPos = Camera.main.WorldToScreenPoint(draggable.gameObject.transform.position);

			// Drops outside safeRect are silently ignored, but the ball is still shown again
			// below.
			if (safeRect.rect.Contains(safeRect.InverseTransformPoint(draggable.gameObject.transform.position)))
			{
				OnPaintballDropped (paintPos);
			}
		}

		// Check this is enabled, becuase we will either get a FBV or a BV being drag source
		if(firstBallView.isActiveAndEnabled)
			firstBallView.ShowCharacter(true);

		if(ballView.isActiveAndEnabled)
			ballView.ShowCharacter(true, draggable.currentName);		
	}
}
