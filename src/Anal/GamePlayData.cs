namespace Anal
{
    /// <summary>
    /// Gameplay statistics; no provider reads any yet.
    /// </summary>
    public class GamePlayData
    {
    }
}
