using System;

/// <summary>
/// One letter tile; answerIndex is its answer space, or -1 when it is in its home letter space.
/// </summary>
[Serializable]
public class LetterTileData
{
    public string letterCharacter;
    public int answerIndex;
    public bool isHint;
}
