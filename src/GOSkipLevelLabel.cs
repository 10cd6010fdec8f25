using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows up after a certain amount of amount of lost
/// </summary>
public class GOSkipLevelLabel : GameOverLabel
{
    public int gamesToDisplay = 3;

    [SerializeField] Button btnRef;

    private int numberOfPlays = 0;

    private string currentLevel = "";

    /// <summary>
    /// Custom initialization
    /// </summary>
    public override void Init()
    {
        if (!init)
        {
            numberOfPlays = 0;
            EventManager.Instance.onPlayerDeath += OnPlayerAction;

            init = true;
        }
    }

    //Called when the label gets activated.
    public override void Activate()
    {
        base.Activate();
        btnRef.interactable = true;
    }

    /// <summary>
    /// Tracks the gameplay condition.
    /// </summary>
    private void OnPlayerAction()
    {
        // Endless games are not counted. For any other level, each death on the same level adds to
        // a streak, which starts again at 1 on a new level.
        if (!GameManager.Instance.currentLevel.isendless)
        {
            // At the start the level name is empty, so the first death starts a streak of 1.
            if (GameManager.Instance.currentLevel.level == currentLevel)
            {
                numberOfPlays++;
            }
            else
            {
                numberOfPlays = 1;
                currentLevel = GameManager.Instance.currentLevel.level;
            }
        }
    }

    /// <summary>
    /// Checks if it is available.
    /// </summary>
    /// <returns>Returns the condition if displays or not</returns>
    public override bool IsAvailable()
    {
        return numberOfPlays >= gamesToDisplay;
    }

    /// <summary>
    /// OnButton event.
    /// Displays video ad.
    /// </summary>
    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();

        if (GameManager.Instance.adsManager.IsRewardVideoAvailable) {
            GameManager.Instance.adsManager.ShowRewardBasedVideo(OnVideoCompleted);
        }

        // The streak is cleared on press, even if the video is not available or is not finished.
        numberOfPlays = 0;
        StartCoroutine("DisableButton");
    }

    /// <summary>
    /// On video completed event.
    /// </summary>
    /// <param name="_success">True if the video was watched.</param>
    private void OnVideoCompleted(bool _success)
    {
        if (_success)
        {
            GameManager.Instance.currentLevel.OnUnlock();
        }

        // Called even when the video fails, so the label hides either way.
        base.OnButton();
    }

    private IEnumerator DisableButton()
    {
        btnRef.interactable = false;
        yield return new WaitForSeconds(4f);
        btnRef.interactable = true;
    }

    /// <summary>
    /// Reset the label.
    /// </summary>
    public override void Reset()
    {
        numberOfPlays = 0;
    }
}
