using System.Collections.Generic;

/// <summary>
/// The app text by key. A key given twice keeps its last text, so the dictionary is then smaller
/// than the file's contents.
/// </summary>
public class AppText
{
    public Dictionary<string, string> text = new Dictionary<string, string>();

    public AppText(TextJSON textJSON)
    {
        foreach (TextEntryJSON entry in textJSON.contents)
        {
            text[entry.key] = entry.text;
        }
    }
}
