/*
 * Singleton that loads saved user data, assigns a design cohort to new users, and reacts to
 * gameplay events by tracking coins, scores and play counts. Awake must run first: it sets the
 * instance, loads UserData and subscribes the handlers. Start then builds the main endless level,
 * whose callback records best scores. A game start resets the per-run counters, and each coin
 * pickup adds multiplied points. A death waits one second, then either offers one checkpoint
 * continue or ends the game. Coins and scores are written back to userData as they change.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Analytics;
using Facebook.Unity;
using UnityEngine.Purchasing;
using Fabric.Answers;

/// <summary>
/// One selectable design variant. GetCurrentModePlayerSkin and UseSwishAnim use its id as a
/// position in cohortList. It also holds the name sent to analytics and the gameplay, skin and feel
/// options applied when the variant is chosen.
/// </summary>
[Serializable]
public class DesignModesInfo
{
    [Header("-1 if is not a cohort/ start from 0 if cohort")]
    public int designModeId = -1;
    [Header("Empty is is not a cohort")]
    public string cohortName;
    public LevelsAndModes gameplay;
    public PlayerSkin skin;
    public bool useVibration;
    public bool useCohortSwish;
    public bool useFlashOnSwish;
}
public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public static GameManager Instance { get { return instance; } }
    /// <summary>
    /// True when LoadData found saved data; Awake and Start treat the session as a new user when it
    /// is false.
    /// </summary>
    [HideInInspector]
    public bool hasSavedGames;

    #region LEVEL LOAD AND SKIN PROPERTIES
    public DesignModesInfo defaultSettings;
    public List<DesignModesInfo> cohortList;
    private List<PlayerSkin> skinManager;    
    #endregion

    #region LEVELS INFO
    public List<LevelsAndModes> endlessListNames;
    public LevelInfo MainEndlessLevel;
    #endregion

    #region EXTERNAL MANAGERS AND DEPENDENCIES
    public SocialManager social;
    public AdsManager adsManager;
    public NetworkAvailable network;
    #endregion

    #region GAME VISUALS
    public LayerPrefab deathLayer;
    public bool newBestScore;
    #endregion

    #region Kiip Rewards
    [SerializeField]
    private string levelsForKiip;

    /// <summary>
    /// Loaded from userData in Awake and changed through SetCoinModifier. Collected points are
    /// multiplied by it and divided by it again to give the shown score.
    /// </summary>
    public int CoinMultiplier { get; private set; }
    #endregion
    #region ReviewPromp

    private int lostGamesCounter;
    /// <summary>
    /// Set once a checkpoint continue has been offered in the current run, so a second death in
    /// that run goes straight to GameOver. It is cleared when the run ends.
    /// </summary>
    private bool fromCheckpoint;
    /// <summary>
    /// While true, GameOver skips the interstitial ad. It is reset at every game start and game
    /// end.
    /// </summary>
    public bool watchContinuePopup;

    /// <summary>
    /// Session counters, zeroed when the app goes to the background; tutorial runs are not counted.
    /// </summary>
    public int PlaysLost { get; private set; }
    public int PlaysWon { get; private set; }
    private int playedGames;
    /// <summary>
    /// Setting this always also adds one to userData.TotalGamesPlayed, so PlayedGames++ counts the
    /// game in both; the pause reset goes to the field and counts no game.
    /// </summary>
    public int PlayedGames
    {
        get
        {
            return playedGames;
        }
        private set
        {
            playedGames = value;
            userData.TotalGamesPlayed++;
        }
    }

    #endregion

    #region Level Params
    [Header("Checkpoint Conditions")]
    public int FirstGiftCoins = 125;
    public int GiftCoins = 25;
    public int CoinsToBuyCharacter = 120;
    public int LevelCollectedCoins;
    public ParticleSystem starsParticle;

    #endregion

    #region SCENE LOAD

    [SerializeField]
    public LevelLoader levelLoader;
    [SerializeField]
    private EnvironmentManager environment;
    public AudioManager audioManager;
    public PlayerManager playerManager;
    public float deathTime = 5f;

    #endregion

    #region GAME INFOS AND COINS

    public LevelInfo currentLevel;
    public UserData userData;

    public LevelParameters currentPageLevel;

    public bool FromGame;
    /// <summary>
    /// While true, a finish or loss counts no play. Finishing the level clears it and saves that
    /// the tutorial was played.
    /// </summary>
    public bool fromTutorial;
    private int totalCoins;
    /// <summary>
    /// The setter ignores the assigned value. Any assignment adds one unless the count is -1, the
    /// mark LevelContinueCheck leaves after granting a continue, so baskets stop counting for the
    /// rest of the run. OnStartGame and GameOver reset the field to zero directly.
    /// </summary>
    public int PassedBaskets
    {
        get { return passedBaskets; }
        set
        {
            if (passedBaskets != -1)
            {
                passedBaskets++;
            }
        }
    }
    private int passedBaskets;
    private bool wasFromLevel;
    public int TotalCoins
    {
        get
        {
            return totalCoins;
        }
    }

    private int levelCollectCoins;
    public int LevelCollectCoins
    {
        get
        {
            return levelCollectCoins;
        }
    }
    /// <summary>
    /// Converts stored points back to score units: with a multiplier of 2, collecting 3 points
    /// stores 6 and reports 3.
    /// </summary>
    public int ActualScore
    {
        get
        {
            return levelCollectCoins / CoinMultiplier;
        }
    }
    private int bestScore;

    [SerializeField]
    private int storeBtnAnimStartSession = 2;
    [SerializeField]
    private int storeBtnAnimEndSession = 8;

    public int BestScore
    {
        get
        { return bestScore; }
        // Only a higher value is kept. Each new best is saved to userData and posted to the
        // leaderboard under the current level's gameplay and world, so currentLevel must be set
        // first.
        set
        {
            if (value > bestScore)
            {
                bestScore = value;
                userData.MaxScore = bestScore;
                social.PostToLeaderboard(bestScore, currentLevel.currentGameplay, currentLevel.world);
            }
        }
    }

    public void RemoveAds()
    {
        userData.RemoveAds = true;
    }
    public bool AdsRemoved
    {
        get { return userData.RemoveAds; }
    }

    #endregion

    private void Awake()
    {
        // Turns off Unity logging for the whole app, so the Debug.Log calls in this class print
        // nothing.
        Debug.unityLogger.logEnabled = false;

        // The callback only logs. Start checks FB.IsInitialized before it sends an event, because
        // setup may not have finished by then.
        FB.Init(() =>
        {
            Debug.Log("FB Logged in: " + FB.IsInitialized);
        });

        // A second GameManager destroys itself and skips the rest of Awake: no data load, no event
        // handlers.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        // Saved progress must be loaded before the cohort logic below, which reads and writes
        // userData.
        userData = new UserData(endlessListNames, skinManager);
        hasSavedGames = userData.LoadData();

        // New users get a random cohort. Older saves with no cohort get the default settings.
        if (!hasSavedGames)
        {
            SetABTestingCohort(true);
        }
        //NOT A NEW USER SO WE NEED TO CHECK IF COHORT IS STILL -1 I.E VERY OLD PLAYER LOGIN
        else if (userData.CohortId == -1)
        {
            SetABTestingCohort(false);
        }
        bestScore = userData.MaxScore;
        totalCoins = userData.TotalCoins;
        CoinMultiplier = userData.CoinMultiplier;

        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        //ATTACH EVENTS TO PLAYER METHODS
        EventManager.Instance.onPlayerCreated += OnPlayerCreated;
        EventManager.Instance.onPlayerCoin += OnPlayerCollectCoin;
        EventManager.Instance.onPlayerDeath += OnPlayerDead;
        EventManager.Instance.onStartGame += OnStartGame;
        EventManager.Instance.onFinishLevel += OnLevelFinish;
        EventManager.Instance.onPlayerDeathA += CheckPlayerDead;
        // Only the first finger is reported, which matches player input that acts on a single
        // touch.
        Input.multiTouchEnabled = false;
    }

    #region A/B Testing
    private void SetABTestingCohort(bool _isNewUser)
    {
        // Copies the chosen variant's level, player type and id into userData, then reports its
        // name to Unity Analytics and Answers. A returning user gets defaultSettings, whose id is
        // -1 unless changed in the inspector.
        DesignModesInfo selectedCohort;
        if (_isNewUser)
        {
            //Which cohort should I use dude?
            selectedCohort = GetInfoForCohort(null);
        }
        else
        {
            selectedCohort = defaultSettings;
        }
        userData.MainEndless = selectedCohort.gameplay.Level;
        userData.CurrentPlayerType = selectedCohort.gameplay.PlayerType;
        userData.CohortId = selectedCohort.designModeId;
        // UNITY ANALYTICS
        Analytics.CustomEvent("set cohort", new Dictionary<string, object> { { "cohort name", selectedCohort.cohortName } });
        // ANSWERS
        Answers.LogCustom("set cohort", new Dictionary<string, object> { { "cohort name", selectedCohort.cohortName } });
    }

    /// <summary>
    /// With no name, a random entry is picked and vibration is set from it at once. With a name,
    /// the first entry whose cohortName matches exactly is returned, or defaultSettings if none
    /// matches. With an empty cohortList, the random path indexes an empty list and throws.
    /// </summary>
    private DesignModesInfo GetInfoForCohort(string _cohortName)
    {
        if (string.IsNullOrEmpty(_cohortName))
        {
            //we don't have cohort name so get a random one.
            var chosenCohort = cohortList[UnityEngine.Random.Range(0, cohortList.Count)];
            //We need when starting the game to check if should use or not vibration, not latter
            userData.IsVibrationOn = chosenCohort.useVibration;
            return chosenCohort;
        }
        else
        {
            for (int i = 0, _len = cohortList.Count; i < _len; i++)
            {
                if (_cohortName == cohortList[i].cohortName)
                {
                    return cohortList[i];
                }
            }
            return defaultSettings;
        }
    }

    /// <summary>
    /// Reads the cohort id as a position in cohortList, so it relies on ids counting up from 0 in
    /// list order; -1 selects defaultSettings. GetCohortModeById searches by id instead.
    /// </summary>
    public PlayerSkin GetCurrentModePlayerSkin()
    {
        var cohortID = userData.CohortId;
        if (cohortID == -1)
        {
            return defaultSettings.skin;
        }
        else
        {
            return cohortList[cohortID].skin;
        }
    }

    /// <summary>
    /// Linear search by designModeId. An id that no entry has yields defaultSettings.
    /// </summary>
    public DesignModesInfo GetCohortModeById(int _cohortId)
    {
        foreach (var item in cohortList)
        {
            if (item.designModeId == _cohortId)
            {
                return item;
            }
        }
        return defaultSettings;
    }

    public bool CanVibrate
    {
        get
        {
            return userData.IsVibrationOn;
        }
    }
    public bool UseSwishAnim
    {
        get
        {
            // Uses the same position lookup as GetCurrentModePlayerSkin.
            var cohortID = userData.CohortId;
            if (cohortID == -1)
            {
                return defaultSettings.useCohortSwish;
            }
            else
            {
                return cohortList[cohortID].useCohortSwish;
            }
        }
    }
    #endregion


    private void Start()
    {
        //SET A/B TESTING
        if (!hasSavedGames)
        {
            // Sent only for new users, and only if the FB SDK has finished initializing by this
            // point; otherwise the event is not sent.
            var cohortId = userData.CohortId;
            if (FB.IsInitialized)
            {
                FB.LogAppEvent("set cohort", null, new Dictionary<string, object> { { "cohort name", cohortId == -1 ? defaultSettings.cohortName : cohortList[userData.CohortId].cohortName } });
            }
        }

        // Loads every tutorial texture under Resources up front; the returned array is not kept.
        Resources.LoadAll("Textures/ui/Tutorial", typeof(Texture2D));
        // The main endless level starts with the saved best score. Its callback converts the final
        // points to a score with the multiplier, records any new best on the level as well, then
        // opens the game over page. For example, 30 points at multiplier 3 gives a score of 10.
        MainEndlessLevel = new LevelInfo(World.Normal, userData.CurrentPlayerType, PlayerVisuals.OneBall, Instance.userData.MainEndless, true, false, false, 0, 0, BestScore, true, null, (int _score) =>
        {
            if (_score / CoinMultiplier > BestScore)
            {
                BestScore = _score / CoinMultiplier;
                MainEndlessLevel.BestScore = BestScore;
            }
            UIManager.Instance.ChangePage(MenuPages.GAME_OVER);
        });

        UIManager.Instance.ChangePage(15);
    }



    #region UTILITY AND DEBUG
    public void PlayMainEndless()
    {
        // Sends true as the main flag, so OnStartGame does not reload the level; LoadDefault loads
        // it instead.
        EventManager.Instance.SendOnStartGameEvent(MainEndlessLevel, true);
    }

    public void LoadDefault()
    {
        levelLoader.LoadLevel(MainEndlessLevel.level);
        environment.ResetPosition();
    }

    public void DebugChangeEnvironmentColor(string r, string g, string b)
    {
        // An empty channel keeps the current background value. Any other channel is parsed as
        // 0–255 and scaled to 0–1, so "128" gives about 0.502. A non-numeric string makes
        // float.Parse throw.
        var _r = string.IsNullOrEmpty(r) ? environment.MoovingBgColor.r : float.Parse(r) / 255f;
        var _g = string.IsNullOrEmpty(g) ? environment.MoovingBgColor.g : float.Parse(g) / 255f;
        var _b = string.IsNullOrEmpty(b) ? environment.MoovingBgColor.b : float.Parse(b) / 255f;
        Color _color = new Color(_r, _g, _b);
        environment.MoovingBgColor = _color;
    }

    public void DebugChangeEnvironmentColor(Color _color)
    {
        environment.MoovingBgColor = _color;
    }
    #endregion

    #region PURCHASING AND UNLOCKS

    public void OnPurchaseCompleted(Product _prod)
    {
        // A completed purchase is passed to the social manager's restore path by product id.
        social.RestorePurchase(_prod.definition.id);
    }
    public void OnIapBtnFailed(Product _prod, PurchaseFailureReason _reason)
    {
        Debug.Log("Allavex: purchase failed for: " + _prod.definition.id + "with reason: " + _reason);
    }

    public bool PlayBtnAnim
    {
        // True on odd login counts from the start session to the end session inclusive. With the
        // defaults 2 and 8, that means logins 3, 5 and 7.
        get { return userData.TotalLogin >= storeBtnAnimStartSession && userData.TotalLogin % 2 == 1 && userData.TotalLogin <= storeBtnAnimEndSession; }
    }

    public void BuyCharacter(int _index)
    {
        // Unlocks first, then charges the fixed price. The balance is floored at 0, so 100 coins
        // with a price of 120 leaves 0.
        UnlockCharacter(_index);
        //User can buy character for coins
        totalCoins -= CoinsToBuyCharacter;
        if (totalCoins <= 0)
        {
            totalCoins = 0;
        }
        userData.TotalCoins = totalCoins;

    }

    public void UnlockCharacter(int _index)
    {
        // After saving the unlock, refreshes the skin page if it is open, or signals a completed
        // purchase if the shop page is open.
        userData.UnlockCharacter(_index);
        if (UIManager.Instance.currentPageIndex == (int)UIManager.PageEnum.SKIN_PAGE)
        {
            (UIManager.Instance.currentPage as CharacterSelectPage).Refresh();
        }

        if (UIManager.Instance.currentPageIndex == (int)UIManager.PageEnum.SHOP_PAGE)
        {
            EventManager.Instance.SendOnBuyComplete();
        }
    }


    public void AddFreeStars(int _freeStars)
    {
        // Adds directly to the coin balance and saves it.
        totalCoins += _freeStars;
        userData.TotalCoins = totalCoins;
    }

    #endregion

    #region GAMEPLAY
    public void SetLevelTarget(Transform _target)
    {
        levelLoader.target = _target;
    }

    public void SetPlayerSkin(int _index)
    {
        playerManager.currentSkin = _index;
        userData.CurrentCharacter = _index;
    }

    /// <summary>
    /// The main endless level is not reloaded here; LoadDefault is used for it instead.
    /// Playing a mode marks PlayedModes so its progress is loaded at the next launch.
    /// </summary>
    private void OnStartGame(LevelInfo _levelInfo, bool _main)
    {
        FromGame = true;
        if (_levelInfo.isMode)
        {
            userData.PlayedModes = true;
        }
        if (!_main)
        {
            levelLoader.Clear();
            levelLoader.LoadLevel(_levelInfo.level, _levelInfo.topToBottom);
            environment.ResetPosition();
        }
        // Per-run counters are reset here. The checkpoint flag is not, because it is cleared when
        // a run ends.
        levelCollectCoins = 0;
        passedBaskets = 0;
        currentLevel = _levelInfo;
        watchContinuePopup = false;
        EventManager.Instance.onGameStarted();
    }

    private void OnLevelFinish()
    {
        // Ignores a finish that arrives before any game has started.
        if (currentLevel == null)
        {
            return;
        }
        if (!fromTutorial)
        {
            PlaysWon++;
        }

        // Analytics are sent before coins are banked. The run's already multiplied points are then
        // added to the saved balance.
        CheckFinishLevel();
        totalCoins += levelCollectCoins;
        userData.TotalCoins = totalCoins;

        if (Instance != null && Instance.CanVibrate)
        {
            Handheld.Vibrate();
        }


        // A normal finish opens the finished-level page and counts a played game. A tutorial
        // finish instead calls the level's own finish callback, clears the tutorial flag and saves
        // that the tutorial was played.
        if (!fromTutorial)
        {
            UIManager.Instance.ChangePage(UIManager.PageEnum.FINISHED_LEVEL_PAGE);
            PlayedGames++;
        }
        else
        {
            currentLevel.OnFinish();
            fromTutorial = false;
            userData.PlayedTutorial = true;
        }

        fromCheckpoint = false;
        watchContinuePopup = false;

        CheckKiipReward();
        Debug.Log("PlaysWon: " + PlaysWon);
        EventManager.Instance.onGameEnded();
    }


    /// <summary>
    /// Sends a generic level-finished event to Unity Analytics, plus a separate event only for
    /// level 10 of the normal set (neither a mode nor extreme).
    /// </summary>
    private void CheckFinishLevel()
    {
        if (currentLevel == null)
        {
            return;
        }

        //GENERIC EVENT
        Analytics.CustomEvent("norsatra.LevelFinished", new Dictionary<string, object> {{ "GameMode", currentLevel.currentGameplay.ToString("g")}, { "Level", currentLevel.levelIndex},
        { "IsMode", currentLevel.isMode},{ "IsExtreme", currentLevel.isExtreme}
    });

        //ONLY ON LEVEL 10
        if (currentLevel.levelIndex == 10 && !currentLevel.isMode && !currentLevel.isExtreme)
        {
            FB.LogAppEvent("Level10Complete");
            Answers.LogCustom("Level10Complete");
        }
    }



    #region PLAYER EVENTS
    private void OnPlayerCreated(PlayerManager _playerMan)
    {
        // Keeps the player manager that announced itself; the death analytics and the continue
        // popup read it.
        playerManager = _playerMan;
    }

    private void OnPlayerDead()
    {
        // Delays the continue-or-game-over decision by one second through Invoke, which finds the
        // method by its string name, so renaming AfterPlayerDeath silently breaks this call.
        Invoke("AfterPlayerDeath", 1f);
    }

    /// <summary>
    /// Only sends analytics. Endless runs report mode, layer, score, best score and character to
    /// three services, plus a milestone when a non-mode run dies with a score of exactly 10. Other
    /// levels report the level index and flags. The current skin index must be valid in
    /// playerManager.playerSkins.
    /// </summary>
    private void CheckPlayerDead(string _layerIndex)
    {
        if (currentLevel == null)
        { return; }
        if (currentLevel.isendless)
        {

            //GENERIC EVENT
            Analytics.CustomEvent("norsatra.EndlessPlayerDeath", new Dictionary<string, object>
        {{ "GameMode", currentLevel.currentGameplay.ToString("g")}, { "LayerIndex", _layerIndex},
            { "CurrentScore",ActualScore},
            { "BestScore",BestScore},{ "CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name}, { "CurrentSkin", currentLevel.visual.ToString()}});

            //ANSWERS
            Answers.LogCustom("EndlessPlayerDeath", new Dictionary<string, object> {
            { "GameMode", currentLevel.currentGameplay.ToString("g")}, { "LayerIndex", _layerIndex},
            { "CurrentScore",ActualScore},
            { "BestScore",BestScore},{ "CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name}, { "CurrentSkin", currentLevel.visual.ToString()}
        });

            FB.LogAppEvent("EndlessPlayerDeath", null, new Dictionary<string, object> {
            { "GameMode", currentLevel.currentGameplay.ToString("g")}, { "LayerIndex", _layerIndex},
            { "CurrentScore",ActualScore},
            { "BestScore",BestScore},{ "CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name}, { "CurrentSkin", currentLevel.visual.ToString()}
            });

            if (ActualScore == 10 && !currentLevel.isMode)
            {
                FB.LogAppEvent("EndlessScore10");
                Answers.LogCustom("EndlessScore10");
            }

        }
        else
        {
            //GENERIC EVENT
            Analytics.CustomEvent("norsatra.PlayerDeath", new Dictionary<string, object> { { "GameMode", currentLevel.currentGameplay.ToString("g")}, { "Level", currentLevel.levelIndex},
            { "IsMode", currentLevel.isMode},{ "IsExtreme", currentLevel.isExtreme},{ "CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name}, { "CurrentSkin", currentLevel.visual.ToString()}});


            //ANSWERS
            Answers.LogCustom("PlayerDeath", new Dictionary<string, object> {{ "GameMode", currentLevel.currentGameplay.ToString("g")}, { "Level", currentLevel.levelIndex},
            { "IsMode", currentLevel.isMode},{ "IsExtreme", currentLevel.isExtreme},{ "CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name}, { "CurrentSkin", currentLevel.visual.ToString()}});

            FB.LogAppEvent("PlayerDeath", null, new Dictionary<string, object> { { "GameMode", currentLevel.currentGameplay.ToString("g")}, { "Level", currentLevel.levelIndex},
            { "IsMode", currentLevel.isMode},{ "IsExtreme", currentLevel.isExtreme},
            { "CurrentCharacter", playerManager.playerSkins[playerManager.currentSkin].name}, { "CurrentSkin", currentLevel.visual.ToString()}});
        }
    }

    private void OnPlayerCollectCoin(int _points)
    {
        // Points are stored already multiplied, so 1 point at multiplier 2 adds 2, and each pickup
        // counts one basket.
        levelCollectCoins += _points * CoinMultiplier;
        PassedBaskets++;
    }

    public void SetCoinModifier(int _value)
    {
        // Saved at once, so Awake restores the multiplier on the next launch.
        CoinMultiplier = _value;
        userData.CoinMultiplier = _value;
    }



    private void AfterPlayerDeath()
    {
        // A continue is offered at most once per run. A plain level offers one once enough baskets
        // were passed, and endless once the score is above 1; modes never get one.
        // LevelContinueCheck has side effects and, because && short-circuits, runs only for plain
        // levels. The popup's callbacks reset the player to the checkpoint, end the game, or call
        // ExitIdleState.
        if (!fromCheckpoint && ((!currentLevel.isMode && !currentLevel.isendless && LevelContinueCheck()) || (currentLevel.isendless && ActualScore > 1)))
        {
            fromCheckpoint = true;
            UIManager.Instance.OpenCheckpointContinuePopup(playerManager.ResetPlayerFromCheckpoint, GameOver, playerManager.ExitIdleState);
        }
        else
        {
            GameOver();
        }
    }

    /// <summary>
    /// When the passed baskets reach the level's threshold, this returns true and sets the count to
    /// -1, which freezes PassedBaskets; for example, threshold 5 with 5 baskets passed grants a
    /// continue. Below the threshold, only wasFromLevel changes.
    /// </summary>
    private bool LevelContinueCheck()
    {
        if (passedBaskets >= currentLevel.continuePopupThreshold)
        {
            wasFromLevel = true;
            passedBaskets = -1;
            return true;
        }
        else
        {
            wasFromLevel = false;
            return false;
        }
    }


    /// <summary>
    /// Banks the run's points as a finish does, resets baskets, passes the points to the level's
    /// lose callback and announces the end. An interstitial is shown only if no continue popup was
    /// watched and an ad is ready. Both continue flags are then cleared for the next run.
    /// </summary>
    private void GameOver()
    {
        Debug.Log("End game ");
        if (!fromTutorial)
        {
            PlaysLost++;
            PlayedGames++;
        }
        totalCoins += levelCollectCoins;
        userData.TotalCoins = totalCoins;
        passedBaskets = 0;
        currentLevel.OnLose(levelCollectCoins);
        EventManager.Instance.onGameEnded();

        if (!watchContinuePopup && adsManager.IsInterstitialAvailable)
        {
            adsManager.ShowInterstitial();
        }
        watchContinuePopup = false;
        fromCheckpoint = false;
    }

    private void OnInterstitialComplete()
    {
        Debug.Log("Interstitial Called");
    }


    #endregion
    #endregion


    #region NOTIFICATIONS

    public void RegisterGiftNotification()
    {
    }

    #region TIMED REWARD NOTIFICATION
    public void RegisterReminderNotifications()
    {
        Debug.Log("Registering");
    }
    #endregion

    public void CancelLocalNotifications()
    {
    }

    void OnApplicationPause(bool _status)
    {
        if (_status)
        {
            //When app goes in background it's like the player died
            //So reset the counter for this value.
            PlaysLost = 0;
            playedGames = 0;
            PlaysWon = 0;
        }
        else
        {
            // Each resume counts one login, which PlayBtnAnim uses to choose sessions.
            userData.TotalLogin++;
        }
    }

    #endregion

    #region KIIP REWARDS
    void CheckKiipReward()
    {

    }
    #endregion

}
