using System.Collections.Generic;

/// <summary>
/// The sticker being played and the paintballs the gun still holds.
/// </summary>
public class GameSummary
{
    public string packName;
    public int silhouwhatIndex;
    public Dictionary<string, PaintBallJSON> remainingBalls;
}
