using System;

/// <summary>
/// A pack file, e.g. {"name":"Farm","silhouwhats":[{"id":"farm_cow","answer":"cow"}]}.
/// </summary>
[Serializable]
public class PackJSON
{
    public string name;
    public Silhouwhat[] silhouwhats;
}
