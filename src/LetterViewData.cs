using System;

/// <summary>
/// The letter board of a sticker: its answer and one entry per tile, saved with the progress.
/// </summary>
[Serializable]
public class LetterViewData
{
    public string _answer;
    public LetterTileData[] tileData;
}
