using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game over screen: score, best and coins, and the available labels by priority up to the slots
/// it has; a priority 0 label hides the rest.
/// </summary>
public class GameOverPage : AbstractMenuPage
{
    [SerializeField] Text uiScore;
    [SerializeField] Text uiBest;
    [SerializeField] Text uiCoins;
    [SerializeField] int labelSlots = 2;
    [SerializeField] GOEarnedLabel earnedLabel;
    [SerializeField] GOUntilNextLabel untilNextLabel;

    public List<GameOverLabel> labels;
    List<GameOverLabel> sortedLabels = new List<GameOverLabel>();

    [HideInInspector]
    public List<GameObject> activeLabels = new List<GameObject>();
    [HideInInspector]
    public int currentLabelNumber;

    /// <summary>
    /// Next label in priority order that has not been offered since Show.
    /// </summary>
    int nextLabel;

    void Start()
    {
        sortedLabels = labels.OrderBy(o => o.PriorityLevel).ToList();

        foreach (GameOverLabel _label in sortedLabels)
        {
            _label.Init();
        }
    }

    public override void Show()
    {
        base.Show();

        uiScore.text = GameManager.Instance.ActualScore.ToString();
        uiBest.text = GameManager.Instance.BestScore.ToString();
        uiCoins.text = GameManager.Instance.TotalCoins.ToString();

        foreach (GameObject _go in activeLabels)
        {
            _go.SetActive(false);
        }
        activeLabels.Clear();
        earnedLabel.gameObject.SetActive(false);
        untilNextLabel.gameObject.SetActive(false);
        currentLabelNumber = 0;
        nextLabel = 0;
        DisplayRemaining(true);
    }

    /// <summary>
    /// Fills the free slots with the next available labels.
    /// </summary>
    public void DisplayRemaining(bool _instant)
    {
        while (currentLabelNumber < labelSlots && nextLabel < sortedLabels.Count)
        {
            GameOverLabel _label = sortedLabels[nextLabel++];
            if (_label.IsAvailable())
            {
                _label.gameObject.SetActive(true);
                _label.Activate();
                _label.Animate(_instant);
                activeLabels.Add(_label.gameObject);
                currentLabelNumber++;
                if (_label.PriorityLevel == 0)
                {
                    nextLabel = sortedLabels.Count;
                }
            }
        }
    }

    /// <summary>
    /// Shows the coins just earned and, while a character is not affordable, how many are missing.
    /// </summary>
    public void DisplayEarned(int _coins)
    {
        earnedLabel.gameObject.SetActive(true);
        earnedLabel.Init("+" + _coins);
        earnedLabel.Animate(true);

        int _diff = GameManager.Instance.CoinsToBuyCharacter - GameManager.Instance.TotalCoins - _coins;
        if (_diff > 0)
        {
            untilNextLabel.Activate();
            untilNextLabel.Init(_diff);
            untilNextLabel.Animate(true);
        }
        uiCoins.text = (GameManager.Instance.TotalCoins + _coins).ToString();
    }

    public void ResetLabels()
    {
        foreach (GameOverLabel _label in labels)
        {
            _label.Reset();
        }
    }

    public void OnRestartButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        EventManager.Instance.SendOnStartGameEvent(GameManager.Instance.currentLevel, false);
        UIManager.Instance.ChangePage(MenuPages.MAIN_GAME);
    }

    public void OnHomeButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.ChangePage(MenuPages.MAIN_MENU);
    }
}
