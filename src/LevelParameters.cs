/// <summary>
/// Holds the settings for starting a level: the levels string array, level information, player
/// visuals, player type and world, all stored by the constructor as given, with no checks.
/// </summary>
public class LevelParameters
{
    public string[] levels;
    public LevelInformation levelInfo;
    public PlayerVisuals playerVisual;
    public PlayerType playerType;
    public World world;

    public LevelParameters(string[] _levels, LevelInformation _levelInfo, PlayerVisuals _playerVisual, PlayerType _playerType, World _world)
    {
        levels = _levels;
        levelInfo = _levelInfo;
        playerVisual = _playerVisual;
        playerType = _playerType;
        world = _world;
    }
}
