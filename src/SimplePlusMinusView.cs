/*
 * Integer stepper view. Each change moves the value by at most one step within minVal and maxVal,
 * notifies subscribers, then redraws the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimplePlusMinusView : AbstractView
{
	public string id;
	public Text descriptionText;
	public int currentValue;
	public int minVal;
	public int maxVal;

    public string preValueText;
	
	public event PlusMinusAction ValueUpdated;
	
	void Start()
	{
		UpdateText();
	}

	public void OnValueChange(int value)
	{
		// Any input is reduced to -1, 0 or 1. For example, value 5 at current 9 with max 10 gives
		// 10, and another +1 stays at 10 but still notifies.
		currentValue += Mathf.Clamp(value, -1, 1);
		currentValue = Mathf.Clamp(currentValue, minVal, maxVal);
		
		if (ValueUpdated != null) ValueUpdated(id, currentValue);
		
		UpdateText();
	}
	
	protected void UpdateText()
	{
		string formatting = "F0";
		
		descriptionText.text = preValueText + currentValue.ToString(formatting);
	}
}
