/// <summary>
/// Objects implementing this are driven by named animation triggers and animation event strings.
/// </summary>
public interface IAnimated
{
	void SetTrigger(string id);

	void HandleAnimationEvent(string value);
}
