using System;

/// <summary>
/// The app text file, Resources/Text/appText.json: {"contents":[{"key":"...","text":"..."}]}.
/// </summary>
[Serializable]
public class TextJSON
{
    public TextEntryJSON[] contents;
}
