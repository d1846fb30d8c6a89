/// <summary>
/// A DataManager of strings, adding nothing to its base class.
/// </summary>
public class TextManager : DataManager<string>
{
}
