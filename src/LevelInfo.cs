/// <summary>
/// What a started level is and what to call back when it is finished, lost, continued or unlocked.
/// </summary>
public class LevelInfo
{
    /// <summary>
    /// Signature of the finish, continue and unlock callbacks, which take no arguments.
    /// </summary>
    public delegate void OnLevelAction();
    /// <summary>
    /// Signature of the lose callback, which gets the score the run ended with from OnLose.
    /// </summary>
    public delegate void OnEndLevelAction(int _score);

    public World world;
    public PlayerType currentGameplay;
    public PlayerVisuals visual;
    public string level;
    public bool isendless;
    public bool isExtreme;
    public bool isMode;
    public int levelIndex;
    /// <summary>
    /// Baskets a level run needs before a continue is offered.
    /// </summary>
    public int continuePopupThreshold;
    public int BestScore;
    public bool topToBottom;
    /// <summary>
    /// The constructor does not set this, so every new LevelInfo starts with it false.
    /// </summary>
    public bool finished;

    /// <summary>
    /// The four callbacks are private and reached only through the On* methods below. Each of those
    /// skips a null callback, so a level built without the optional continue or unlock callbacks
    /// can still have OnContinue and OnUnlock called safely.
    /// </summary>
    private OnLevelAction onFinish;
    private OnEndLevelAction onLose;
    private OnLevelAction onContinue;
    private OnLevelAction onUnlock;

    /// <summary>
    /// Copies every argument into its field as given, with no checks. Only the continue and unlock
    /// callbacks may be left out, and they default to null.
    /// </summary>
    public LevelInfo(World _world, PlayerType _gameplay, PlayerVisuals _visual, string _level, bool _isendless, bool _isExtreme, bool _isMode, int _levelIndex, int _continuePopupThreshold, int _bestScore, bool _topToBottom, OnLevelAction _onFinish, OnEndLevelAction _onLose, OnLevelAction _onContinue = null, OnLevelAction _onUnlock = null)
    {
        world = _world;
        currentGameplay = _gameplay;
        visual = _visual;
        level = _level;
        isendless = _isendless;
        isExtreme = _isExtreme;
        isMode = _isMode;
        levelIndex = _levelIndex;
        continuePopupThreshold = _continuePopupThreshold;
        BestScore = _bestScore;
        topToBottom = _topToBottom;
        onFinish = _onFinish;
        onLose = _onLose;
        onContinue = _onContinue;
        onUnlock = _onUnlock;
    }

    public void OnFinish()
    {
        if (onFinish != null)
        {
            onFinish();
        }
    }

    /// <summary>
    /// Passes the score straight to the lose callback; nothing happens if that callback is null.
    /// </summary>
    public void OnLose(int _score)
    {
        if (onLose != null)
        {
            onLose(_score);
        }
    }

    public void OnContinue()
    {
        if (onContinue != null)
        {
            onContinue();
        }
    }

    public void OnUnlock()
    {
        if (onUnlock != null)
        {
            onUnlock();
        }
    }
}
