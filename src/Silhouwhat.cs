using System;

/// <summary>
/// One sticker: id names its sprite, answer is the word to spell.
/// </summary>
[Serializable]
public class Silhouwhat
{
    public string id;
    public string answer;
}
