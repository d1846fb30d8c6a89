using System;

/// <summary>
/// One text of the app, by key.
/// </summary>
[Serializable]
public class TextEntryJSON
{
    public string key;
    public string text;
}
