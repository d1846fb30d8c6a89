/// <summary>
/// Full-screen transition played with the "in" and "out" triggers; its animation event tells the
/// TransitionController that the screen is covered.
/// </summary>
public class TransitionView : AbstractAnimatedView
{
}
