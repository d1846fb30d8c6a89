/*
 * One level card with three pack buttons, progress bars, a sticker book button and a padlock.
 * Button presses are relayed as events that carry the card's LevelJSON. In tutorial state the
 * second and third packs and the sticker book are greyed out and blocked. Unlock plays the
 * padlock's "pop out" animation, and the Spine end callback registered in Start re-enables the
 * card's buttons when that animation finishes.
 */
using UnityEngine.UI;
using UnityEngine;
using Spine.Unity;
using Spine;

public class LevelView : SimpleButtonView
{
	public delegate void LevelAction( string packName, int buttonIndex, LevelJSON levelData );
	public event LevelAction LevelButtonPressed;

	public delegate void StickerAction( LevelJSON levelData );
	public event StickerAction StickersButtonPressed;

	public new event IntegerAction UnlockPressed;

	public LevelJSON levelData;
	public int levelIndex;
	
	public Image backgroundImage;
	public Text titleText;
	
	public GameObject disabler;
	
	[Header("Buttons")]
	public Button packButton1;
	public Button packButton2;
	public Button packButton3;
	
	[Header("Progress Bars")]
	public Image progressBar1;
	public Image progressBar2;
	public Image progressBar3;
	
	[Header("Completion Texts")]
	public Text packCompletionText1;
	public Text packCompletionText2;
	public Text packCompletionText3;
	
	public GameObject goldPlate;
	
	public SkeletonGraphic padlock;

	public GameObject speechContainer;

	public GameObject tapMeContainer;

	public Button stickerBookButton;

	public ParticleSystem lockParticles;

	private bool m_isTutorialState = false;

	/// <summary>
	/// Tints for the tutorial-disabled state; m_enableColor restores plain white.
	/// </summary>
	readonly Color m_enableColor            = new Color (1f, 1f, 1f, 1f);

	readonly Color m_buttonDisableColor     = new Color (0.57f, 0.39f, 0.53f, 1f);

	readonly Color m_textDisableColor       = new Color (1f, 1f, 1f, 0.48f);

	readonly Color m_stickerBookDisableColor= new Color (0.58f, 0.46f, 0.55f, 1f);
	
	void Start ()
	{
		// Without an animation state no end callback is registered, so the card is not re-enabled
		// when the padlock animation ends.
		if(padlock.AnimationState != null)
		{
			padlock.AnimationState.End += OnPadlockUnlocked;
		}
	}

	public override void PressButton(string buttonName)
	{
		string packName = string.Empty;
		// This local index is the pack slot, 0 to 2, not the card's levelIndex field.
		int levelIndex = 0;
		switch (buttonName)
		{
		case "1":
			packName = packButton1.GetComponentInChildren<Text>().text;
			levelIndex = 0;
			break;
		case "2":
			packName = packButton2.GetComponentInChildren<Text>().text;
			levelIndex = 1;
			break;
		case "3":
			packName = packButton3.GetComponentInChildren<Text>().text;
			levelIndex = 2;
			break;
		// Any other name still raises the event, with an empty pack name and slot 0.
		default:
			break;
		}

		if (LevelButtonPressed != null)
			LevelButtonPressed ( packName, levelIndex, levelData );
	}

	public void PressStickers()
    {
        // With no listener, or during the tutorial, a sound plays instead.
        if (StickersButtonPressed != null && !m_isTutorialState)
            StickersButtonPressed(levelData);
        else
        {
            EmitSound(string.Empty);
        }
    }
    
    public void PressUnlock()
    {
        if(UnlockPressed != null)
        {
            UnlockPressed(levelIndex);
        }
    }

    public void Unlock()
    {
        speechContainer.SetActive(false);
        // Runs on track 0 without looping, and OnPadlockUnlocked checks for this name.
        padlock.AnimationState.SetAnimation(0, "pop out", false);

        lockParticles.Emit(37);
    }
	
	public void SetEnabled(bool enable)
	{
		// The disabler is shown exactly when the card is disabled.
		disabler.SetActive(!enable);
		packButton1.gameObject.SetActive(enable);
		packButton2.gameObject.SetActive(enable);
		packButton3.gameObject.SetActive(enable);
		stickerBookButton.gameObject.SetActive(enable);
	}
	
	public void SetCompletion(int completionFlag)
	{
		// Only the value 7 shows the gold plate.
		goldPlate.SetActive(completionFlag == 7);
	}

	public void SetTutorialState(bool a_hasSeenTutorial)
	{
		// A player who has not seen the tutorial is in tutorial state. Pack button 1 is left
		// untouched.
		m_isTutorialState = !a_hasSeenTutorial;

		packButton2.gameObject.GetComponent<Button>().interactable = !m_isTutorialState;
		packButton2.gameObject.GetComponent<Image>().color = m_isTutorialState ? m_buttonDisableColor : m_enableColor;
		packButton2.gameObject.GetComponentInChildren<Text>().color = m_isTutorialState ? m_textDisableColor : m_enableColor;

		packButton3.gameObject.GetComponent<Button>().interactable = !m_isTutorialState;
		packButton3.gameObject.GetComponent<Image>().color = m_isTutorialState ? m_buttonDisableColor : m_enableColor;
		packButton3.gameObject.GetComponentInChildren<Text>().color = m_isTutorialState ? m_textDisableColor : m_enableColor;

		stickerBookButton.gameObject.GetComponent<Animator>().enabled = !m_isTutorialState;
		stickerBookButton.GetComponent<Image>().color = m_isTutorialState ? m_stickerBookDisableColor : m_enableColor;
	}

	protected void OnPadlockUnlocked(Spine.AnimationState state, int trackIndex)
	{
		// The handler checks the current track 0 animation, so only "pop out" ending re-enables
		// the card.
		var trackEntry = state.GetCurrent(0);
		if(trackEntry.Animation.name == "pop out")
		{
			SetEnabled(true);
		}
	}
}
