/*
 * Runs the main menu: it starts a game or the tutorial, opens the store, about, level and mode
 * pages, popups and leaderboards, and logs each button press as an about5.ButtonPressed analytics
 * event. Show refreshes the best score, loads the main endless level's visuals, and decides which
 * attention cues appear. The level-selector animation needs an even login count, while the share
 * button needs an odd one, so the two are never shown on the same visit. A debug panel, enabled by
 * activateDebug, can recolor the environment from RGB text fields and unlock levels and
 * characters.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class MainPage : AbstractMenuPage
{

    [SerializeField]
    private Animation levelSelectorAnim;
    [SerializeField]
    private Animation levelSelectorModeAnim;
    [SerializeField]
    private Animation storeBtnAnim;

    [SerializeField]
    private GameObject shareButton;

    [SerializeField]
    private int shareButtonStartShow = 5;

    [SerializeField]
    private Text bestScoreUI;

    public string currentLevel = "endless1";

    public int GamesToDisplay = 15;
    public int MaxBestScoreToDisplay = 2;

    [Header("Tessaline Debug")]
    [SerializeField]
    private bool activateDebug;

    [SerializeField]
    private GameObject debugButton;
    [SerializeField]
    private GameObject debugPanel;

    [SerializeField]
    private InputField r;
    [SerializeField]
    private InputField g;
    [SerializeField]
    private InputField b;

    void Start()
    {
        if (activateDebug)
        {
            debugButton.SetActive(activateDebug);
        }
        else
        {
            debugButton.SetActive(false);
        }
    }

    public void OnDebugButton()
    {
        if (debugPanel.activeInHierarchy)
        {
            debugPanel.SetActive(false);
        }
        else
        {
            debugPanel.SetActive(true);
        }
    }

    public void OnFieldChanged()
    {
        GameManager.Instance.DebugChangeEnvironmentColor(r.text, g.text, b.text);
    }

    /// <summary>
    /// Unlocks all levels and characters at indexes 1 through playerSkins.Count - 1, then rebuilds
    /// the level selector so its entries reflect the new state.
    /// </summary>
    public void OnDebugUnlockAllLevels()
    {
        GameManager.Instance.userData.UnlockAllLevels();
        for (int i = 1; i < GameManager.Instance.playerManager.playerSkins.Count; i++)
        {
            GameManager.Instance.userData.UnlockCharacter(i);
        }
        GameManager.Instance.userData.UnlockCharacter(1);
        UIManager.Instance.levelSelector.SetupData();
    }

    /// <summary>
    /// Players who have not played the tutorial go to the tutorial page. Everyone else starts the
    /// main endless level and switches to the in-game page.
    /// </summary>
    public void OnStartGame()
    {
        GameManager.Instance.audioManager.PlayButtonSound();

        if (!GameManager.Instance.userData.PlayedTutorial)
        {
            UIManager.Instance.ChangePage((int)ePageID.MainTutorial);
        }
        else
        {
            EventManager.Instance.SendOnStartGameEvent(GameManager.Instance.MainEndlessLevel, true);
            UIManager.Instance.ChangePage((int)ePageID.InGame);
        }
    }

    public void OnChangeSoundButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();

        UIManager.Instance.OpenSoundPopup();

        Dictionary<string, object> myDict = new Dictionary<string, object>();
        myDict.Add("ButtonName", "Sound");
        Analytics.CustomEvent("about5.ButtonPressed", myDict);
    }

    public override void Show()
    {
        base.Show();

        GameManager.Instance.social.CheckInit();
        // The level-selector cue plays when TotalLogin is even, at least GamesToDisplay games were
        // played, and BestScore is under MaxBestScoreToDisplay. For example, login 4, 20 games and
        // best 1 with the defaults 15 and 2 plays it; login 5 does not.
        SetButtonsAnimations(GameManager.Instance.userData.TotalLogin % 2 == 0 && GameManager.Instance.userData.TotalGamesPlayed >= GamesToDisplay && GameManager.Instance.BestScore < MaxBestScoreToDisplay);
         SetStoreBtnAnimation(GameManager.Instance.PlayBtnAnim);
        GameManager.Instance.playerManager.AttachVisualFromMainPage(GameManager.Instance.MainEndlessLevel);

        GameManager.Instance.LoadDefault();
        CheckShowShareButton();

        bestScoreUI.text = "Best Score: " + GameManager.Instance.BestScore;

        Debug.Log("Playing " + GameManager.Instance.MainEndlessLevel.level);
    }

    public void OnShareButton()
    {
        UIManager.Instance.OpenInvitePopup();
    }

    private void CheckShowShareButton()
    {

        Debug.Log("User Total Login: " + GameManager.Instance.userData.TotalLogin);
        // Shown from the fifth login on, only on odd counts: 5 and 7 show it, 6 hides it.
        if (GameManager.Instance.userData.TotalLogin >= shareButtonStartShow && GameManager.Instance.userData.TotalLogin % 2 != 0)
        {
            shareButton.SetActive(true);
        }
        else
        {
            shareButton.SetActive(false);
        }
    }

    private void SetStoreBtnAnimation(bool _value){
        if (_value)
        {
            Debug.Log("Play anim btn");
            storeBtnAnim.Play();
        }
        else
        {
            if (storeBtnAnim.isPlaying)
            {
                storeBtnAnim.Stop();
            }
        }
    }

    /// <summary>
    /// Starts the level-selector animation only if it is not already running, and starts the mode
    /// animation 0.1 seconds later. When the condition is false, both are stopped, but only if the
    /// first one is playing.
    /// </summary>
    private void SetButtonsAnimations(bool _value)
    {
        if (_value && !levelSelectorAnim.isPlaying)
        {
            levelSelectorAnim.Play();
            StartCoroutine(DisplayLevelSelectorAnim());
        }
        else if (!_value && levelSelectorAnim.isPlaying)
        {
            levelSelectorAnim.Stop();
            levelSelectorModeAnim.Stop();
        }
    }

    IEnumerator DisplayLevelSelectorAnim()
    {
        yield return new WaitForSeconds(0.1f);
        levelSelectorModeAnim.Play();
    }

    public void OnAboutUsButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.ChangePage((int)ePageID.MainAboutUs);
        Dictionary<string, object> myDict = new Dictionary<string, object>();
        myDict.Add("ButtonName", "AboutUs");
        Analytics.CustomEvent("about5.ButtonPressed", myDict);
    }

    public void OnStoreButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.ChangePage((int)ePageID.MainStore);
        Dictionary<string, object> myDict = new Dictionary<string, object>();
        myDict.Add("ButtonName", "Store");
        Analytics.CustomEvent("about5.ButtonPressed", myDict);
    }

    public void OnLeaderboardsBtn()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        GameManager.Instance.social.ShowLeaderboard();
        Dictionary<string, object> myDict = new Dictionary<string, object>();
        myDict.Add("ButtonName", "Leaderboards");
        Analytics.CustomEvent("about5.ButtonPressed", myDict);
    }

    public void OnLevelSelectorPage()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        Dictionary<string, object> myDict = new Dictionary<string, object>();
        myDict.Add("ButtonName", "Levels");
        Analytics.CustomEvent("about5.ButtonPressed", myDict);
        UIManager.Instance.ChangePage((int)ePageID.LevelSelector);
    }

    public void OnModLevelPlage()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        Dictionary<string, object> myDict = new Dictionary<string, object>();
        myDict.Add("ButtonName", "Modes");
        Analytics.CustomEvent("about5.ButtonPressed", myDict);
        UIManager.Instance.ChangePage((int)ePageID.SelectModeLevel);
    }

    public void TestPopup()
    {
        UIManager.Instance.OpenInformationPopup("TestTitle", "teste info", "blabla", null);
    }

    public void TestAudio(int x)
    {
        GameManager.Instance.audioManager.ChangeBackgroundMusic(x);
    }
}
