/// <summary>
/// The pack chosen to play and the level it belongs to.
/// </summary>
public class GameStartData
{
    public string packName;
    public LevelJSON levelData;
}
