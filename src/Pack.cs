using System.Collections.Generic;

/// <summary>
/// A pack of stickers; the list may be reordered for play.
/// </summary>
public class Pack
{
    public string name;
    public List<Silhouwhat> silhouwhats;

    public Pack(PackJSON packJSON)
    {
        name = packJSON.name;
        silhouwhats = new List<Silhouwhat>(packJSON.silhouwhats);
    }
}
