/*
 * Drives the tutorial menu page as a three-state screen. State 0 shows the intro panel, entering
 * tutorial mode the first time. OnPlay starts the tutorial level with two callbacks that each set
 * a state and return to this page. Show then picks the intro, lose or win panel from that state.
 * The lose panel shows the current score and coins, and the win panel resets the game-over labels.
 * OnContinue starts the main endless level, and Awake subscribes to skin changes so the star
 * animator controller can be swapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPage : AbstractMenuPage {

    [SerializeField] Text currentScore;
    [SerializeField] Text uiCoins;

    [SerializeField] GameObject firstPage;
    [SerializeField] GameObject losePage;
    [SerializeField] GameObject winPage;
    [SerializeField] Animator starAnimator;
    [SerializeField] GameOverPage gameOver;

    int TutorialState;
    bool firstTimeInPage = true;

    protected override void Awake()
    {
        firstTimeInPage = true;

        base.Awake();
        TutorialState = 0;
        EventManager.Instance.onChangeSkin += OnChangeSkin;
    }

    void OnChangeSkin(PlayerSkin _skin)
    {
        // The controller is replaced only when the skin's environment supplies one; otherwise the
        // previous controller stays.
        if (_skin.environment.starUIController != null)
        {
            starAnimator.runtimeAnimatorController = _skin.environment.starUIController;
        }
    }

    public void OnPlay()
    {
        GameManager.Instance.fromTutorial = true;

        // The first lambda sets state 2, which shows the win panel. The second, which takes a
        // score, sets state 1, which shows the lose panel. Both switch back to this page.
        EventManager.Instance.SendOnStartGameEvent(new LevelInfo(World.Normal, GameManager.Instance.playerManager.currentPlayerType, 
            PlayerVisuals.OneBall, "TutorialLevel", false, false, false, 0, 0, 0, true, () =>
        {
            TutorialState = 2;
            UIManager.Instance.ChangePage(MenuPages.TUTORIAL);
        }, (int _score) =>
        {
            TutorialState = 1;
            UIManager.Instance.ChangePage(MenuPages.TUTORIAL);

        }, null, null), false);

        // The start event is sent first, then the page switches to the main game.
        UIManager.Instance.ChangePage(MenuPages.MAIN_GAME);
    }

    public override void Show()
    {
        base.Show();
        // Any state other than 0, 1 or 2 leaves only what base.Show displays.
        if (TutorialState == 0)
        {
            OnFirstPage();
        }
        else if (TutorialState == 1)
        {
            OnLosePage();
        }
        else if (TutorialState == 2)
        {
            OnFinishPage();
        }
    }

    void OnFirstPage()
    {
        // Tutorial mode is entered only on the first visit to the intro panel.
        if (firstTimeInPage)
        {
            GameManager.Instance.playerManager.EnterTutorialMode();
            firstTimeInPage = false;
        }
        firstPage.SetActive(true);
        losePage.SetActive(false);
        winPage.SetActive(false);
    }

    void OnFinishPage()
    {
        firstPage.SetActive(false);
        losePage.SetActive(false);
        winPage.SetActive(true);
        gameOver.ResetLabels();
    }

    void OnLosePage()
    {
        firstPage.SetActive(false);
        losePage.SetActive(true);
        winPage.SetActive(false);

        currentScore.text = GameManager.Instance.ActualScore.ToString();
        uiCoins.text = GameManager.Instance.TotalCoins.ToString();
    }

    public void OnContinue()
    {
        EventManager.Instance.SendOnStartGameEvent(GameManager.Instance.MainEndlessLevel, false);
        UIManager.Instance.ChangePage(MenuPages.MAIN_GAME);
    }
}
