/// <summary>
/// Forwards a submitted input string to InputSent subscribers, if there are any.
/// </summary>
public class SimpleInputView : AbstractView
{
	public event InputAction InputSent;

	public void OnInputSent(string input)
	{
		if (InputSent != null) InputSent(input);
	}
}
