/*
 * Top HUD that switches between a back-button mode showing category progress and a shop mode
 * showing the hint count. It forwards button presses and animates the progress bar toward new
 * values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TopBarHUDView : ButtonContainerView
{
	public GameObject backButton;
	public GameObject shopButton;
	public GameObject shopButtonOfferTag;
	public GameObject numberContainer;
	public GameObject progressContainer;

	public Image progressBar;
	public Image progressDark;
    public Text levelIndex;

	public event ButtonAction ButtonPressed;

	public override void PressButton(string buttonName)
	{
		if (ButtonPressed != null) ButtonPressed(buttonName);
	}

	public void ToggleBackButton(bool showBackButton)
	{
		backButton.SetActive(showBackButton);
		shopButton.SetActive(!showBackButton);
		numberContainer.SetActive(!showBackButton);
		// The two modes are mutually exclusive: back and progress appear together, while shop and
		// hint count appear together.
		progressContainer.SetActive(showBackButton);
	}

    public void ToggleOfferTag()
    {
		// Only shows the tag; nothing here hides it again.
		shopButtonOfferTag.SetActive(true);
    }

	public void SetBackButtonVisible(bool visible)
	{
		backButton.SetActive(visible);
	}

	public void UpdateHintsText(string text)
	{
		numberContainer.GetComponentInChildren<Text>().text = text;
	}

	public void ResetCategoryProgress()
	{
		progressBar.fillAmount = 0;
	}

	public void UpdateCategoryProgress(float progress)
	{
		// Stopping any running animation lets the new one start from the current fill.
		StopAllCoroutines();
		StartCoroutine(AnimateProgressBar(progress));
	}

	public void UpdateLevelText(string text)
	{
        levelIndex.text = text;
	}

	protected IEnumerator AnimateProgressBar(float progress)
	{
		float t = Time.time;
		float endt = t + 1f;
		float originalFillAmount = progressBar.fillAmount;
		
		float animProgress = 0;
		// Lerps from the starting fill to the target over about one second of frame time. For
		// example, going from 0.2 to 0.6, the fill is 0.4 halfway through.
		while (animProgress <= 1)
		{
			animProgress += 1f * Time.deltaTime;
			progressBar.fillAmount = Mathf.Lerp(originalFillAmount, progress, animProgress);
			yield return null;
		}
	}
}
