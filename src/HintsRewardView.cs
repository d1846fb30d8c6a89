/*
 * Popup that offers a hint reward. It shows the amount, passes button ids on to ButtonPressed
 * listeners, and greys out the rewarded ad button when no ad is available.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintsRewardView : AbstractAnimatedView
{
	public Text hintAmountText;

	public Button RewardedAdButton;

	public Button ContinueButton;

	public int Reward { get; private set; }

	private Color _disabledColor;

	public event ButtonAction ButtonPressed;

	void Awake()
	{
		_disabledColor = new Color();
		// SetRewardedAdAvailable uses this parsed grey as its disabled tint.
		ColorUtility.TryParseHtmlString("#707070", out _disabledColor);

		Initialize( new string[] 
		{ 
			"in", 
			"out"
		});
	}

	public void SetHintRewardAmount(int amount)
	{
		Reward = amount;
		hintAmountText.text = amount.ToString();
	}

	public void PressButton(string id)
	{
		if(ButtonPressed != null) ButtonPressed(id);
	}

	public void SetRewardedAdAvailable(bool available)
	{
		RewardedAdButton.interactable = available;
		// PointerClick keeps its own interactable flag, so it is switched together with the
		// Button.
		RewardedAdButton.GetComponent<PointerClick>().interactable = (available);
		RewardedAdButton.image.color = available ? Color.white : _disabledColor;
	}

	public override void HandleAnimationEvent(string value)
	{
	}
}
