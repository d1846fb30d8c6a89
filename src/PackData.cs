/// <summary>
/// The raw text of a pack file.
/// </summary>
public class PackData
{
    public string json;

    public PackData(string json)
    {
        this.json = json;
    }
}
