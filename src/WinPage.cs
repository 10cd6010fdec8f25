/*
 * Shows the level-won page. Start orders the labels by PriorityLevel, initializes each one and
 * subscribes to currency rewards. Show hides the banner and runs SetUpLabels. That finishes the
 * level, hides any label shown before, activates the first available label in priority order and
 * updates the coins. Coming from a game, the coin count is animated from its value before the
 * level to its value after. The buttons restart through the level's OnContinue, go home, open the
 * store or open the sound popup. Pausing the app initializes the labels again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WinPage : AbstractMenuPage
{
    [SerializeField] Text uiCoins;

    [SerializeField] GameObject labeledContainer;
    public ScoreAnimation scoreAnim;
    public List<GameOverLabel> labels;
    List<GameOverLabel> sortedLabels = new List<GameOverLabel>();

    List<GameObject> activeLabels = new List<GameObject>();

    void Start()
    {
        // OrderBy sorts ascending, so a lower PriorityLevel is checked first.
        sortedLabels = labels.OrderBy(o => o.PriorityLevel).ToList();

        EventManager.Instance.onKiipCurrencyReward += onKiipCurrencyReward;

        foreach (GameOverLabel _label in sortedLabels)
        {
            _label.Init();
        }
    }

    public override void Show()
    {
        GameManager.Instance.adsManager.HideBanner();
        base.Show();

        SetUpLabels();
    }

    void ClearLabels()
    {
        if (activeLabels.Count > 0)
        {
            foreach (GameObject _go in activeLabels)
            {
                _go.SetActive(false);
            }
            // activeLabels tracks the labels shown, so the next Show can hide them.
            activeLabels.Clear();
        }
    }

    void SetUpLabels()
    {
        GameManager.Instance.currentLevel.OnFinish();
        // WinAPrizePage's GoBack and OnContinue read this flag.
        GameManager.Instance.currentLevel.finished = true;
        ClearLabels();

        Debug.Log("Sorted labels count: " + sortedLabels.Count);
        for (int i = 0; i < sortedLabels.Count; ++i)
        {
            Debug.Log(sortedLabels[i].name);
            if (sortedLabels[i].IsAvailable())
            {
                sortedLabels[i].gameObject.SetActive(true);
                sortedLabels[i].Activate();
                sortedLabels[i].Animate(true);
                activeLabels.Add(sortedLabels[i].gameObject);
                // The break leaves at most one label shown per visit.
                break;
            }
        }
        UpdateStars();
    }

    public void OnRefreshButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        GameManager.Instance.currentLevel.OnContinue();
    }

    public void OnHomeButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.ChangePage(MenuPages.MAIN_MENU);
    }

    public void UpdateStars()
    {
        if (GameManager.Instance.FromGame)
        {
            // With a total of 150 and 30 collected this level, the count animates from 120 to 150.
            scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins - GameManager.Instance.LevelCollectCoins, GameManager.Instance.TotalCoins);
        }

        uiCoins.text = GameManager.Instance.TotalCoins.ToString();
    }

    public void OnStoreButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.ChangePage(MenuPages.CHARACHTERS);
    }

    public void OnChangeSoundButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.OpenSoundPopup();
    }

    void OnApplicationPause(bool _status)
    {
        // true means the app is being paused, not resumed.
        if (_status)
        {
            foreach (GameOverLabel _label in sortedLabels)
            {
                _label.Init();
            }
        }
    }

    public void onKiipCurrencyReward(int quantity)
    {
        // Shows the GameManager total rather than adding quantity to the label.
        uiCoins.text = GameManager.Instance.TotalCoins.ToString();
    }
}
