/// <summary>
/// Packs by name through DataManager; an unknown name gives null.
/// </summary>
public class PackManager : DataManager<Pack>
{
}
