/*
 * Serializable per-item progress: name, completion, play count, hints used and guesses.
 */
using System;

[Serializable]
public class SilhouwhatProgressJSON
{
    public string name;
    public int completion;
    public int playCount;
    public int hintsUsed;
    public int guesses;
}
