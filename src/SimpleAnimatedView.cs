/// <summary>
/// Animated view with no behaviour of its own.
/// </summary>
public class SimpleAnimatedView : AbstractAnimatedView
{
}
