/*
 * Wraps the first child Slider. Awake finds it and listens for changes; each change is forwarded
 * with this view's id to ValueUpdated, and the optional label is redrawn.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SimpleSliderView : AbstractView
{
	public string id;
	public Text descriptionText;

	public string preValueText = "Value: ";

	protected bool _wholeNumbers;
	protected Slider _slider;
	
	public event SliderAction ValueUpdated;
	
	void Awake()
	{
		_slider = GetComponentInChildren<Slider>();
		_slider.onValueChanged.AddListener(OnValueChange);
	}
	
	void Start()
	{
		// Replaces any earlier UseWholeNumbers call with the slider's own setting.
		_wholeNumbers = _slider.wholeNumbers;
		UpdateText();
	}

	public void SetValue(float value)
	{
		// Takes a 0 to 1 fraction of the slider range; the resulting change reaches OnValueChange
		// through the listener.
		_slider.normalizedValue = value;
	}

	public void OnValueChange(float value)
	{
		if (ValueUpdated != null) ValueUpdated(id, value);
		UpdateText();
	}

	public void UseWholeNumbers(bool value)
	{
		_wholeNumbers = value;
	}
	
	protected void UpdateText()
	{
		if(descriptionText != null)
		{
			string formatting = "F2";
			// Shows two decimals unless whole numbers are used, so 0.5 shows as 0.50 and 3 as 3.
			if (_wholeNumbers) formatting = "F0";

			descriptionText.text = preValueText + _slider.value.ToString(formatting);
		}
	}
}
