/// <summary>
/// A container implementing this accepts views added to it one at a time.
/// </summary>
public interface IMenu
{
	void AddView(IView view);
}
