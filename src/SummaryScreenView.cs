/*
 * End-of-round summary view. InitScreen caches the star bar and gilding Animators and the trigger
 * hashes that every later call uses, so it must run first. PlaySummaryAnimation maps the remaining
 * ball count to a star trigger; after half a second it shows the continue button and fires that
 * trigger. Gilding plays either a gold or a plain variant, and button presses are forwarded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SummaryScreenView : ButtonContainerView
{
	public Text silhouwhatNameText;
	public Image silhouwhatImage;
	public GameObject continueButton;

	public Starbar starBar;
	public GameObject guilding;

	protected Animator _starAnim;
	protected Animator _guildingAnim;

	protected int _idleTriggerHash;
	protected int _anim0TriggerHash;
	protected int _anim1TriggerHash;
	protected int _anim2TriggerHash;
	protected int _anim3TriggerHash;
	protected int _anim4TriggerHash;
	protected int _guildingTriggerHash;
	protected int _guildingGoldTriggerHash;

	public event ButtonAction ButtonPressed;

	public override void PressButton(string buttonName)
	{
		if (ButtonPressed != null) ButtonPressed(buttonName);
	}

	public void InitScreen()
	{
		_starAnim = starBar.gameObject.GetComponent<Animator>();
		_guildingAnim = guilding.GetComponent<Animator>();

		_idleTriggerHash = Animator.StringToHash("idle");
		_anim1TriggerHash = Animator.StringToHash("one");
		_anim2TriggerHash = Animator.StringToHash("two");
		_anim3TriggerHash = Animator.StringToHash("three");
		_guildingTriggerHash = Animator.StringToHash("guildingIn");
		_guildingGoldTriggerHash = Animator.StringToHash("goldGuildingIn");
	}

	public void ResetStars()
	{
		_starAnim.SetTrigger(_idleTriggerHash);
	}

	public void PlaySummaryAnimation(int remainingBalls)
	{
		int triggerHash = 0;

		// For example, 2 balls fire "two", while 3 and 4 both fire "three". 0, or any count
		// outside 0 to 4, keeps hash 0, which is still passed to SetTrigger.
		switch(remainingBalls)
		{
		case 0:
			triggerHash = 0;
			break;
		case 1:
			triggerHash = _anim1TriggerHash;
			break;
		case 2:
			triggerHash = _anim2TriggerHash;
			break;
		case 3:
		case 4:
			triggerHash = _anim3TriggerHash;
			break;
		}

		StartCoroutine(PlayAnimRoutine(triggerHash));
	}

	public void PlayGuildingAnimation(bool isGolden)
	{
		int triggerHash = isGolden ? _guildingGoldTriggerHash : _guildingTriggerHash;
		_guildingAnim.SetTrigger(triggerHash);
	}

	protected IEnumerator PlayAnimRoutine(int triggerHash)
	{
		// Waits half a second before the continue button and stars appear.
		yield return new WaitForSeconds(0.5f);
		continueButton.SetActive(true);
		_starAnim.SetTrigger(triggerHash);
	}
}
