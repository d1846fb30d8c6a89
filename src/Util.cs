using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Small list helpers.
/// </summary>
public static class Util
{
    /// <summary>
    /// Returns a shuffled copy, drawn from UnityEngine.Random.
    /// </summary>
    public static List<T> ShuffleList<T>(List<T> list)
    {
        List<T> shuffled = new List<T>(list);
        for (int i = shuffled.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T swap = shuffled[i];
            shuffled[i] = shuffled[j];
            shuffled[j] = swap;
        }
        return shuffled;
    }

    /// <summary>
    /// start, start + 1, ..., start + count - 1.
    /// </summary>
    public static List<int> GetIntRange(int start, int count)
    {
        return new List<int>(Enumerable.Range(start, count));
    }
}
