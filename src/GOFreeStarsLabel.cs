using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives the option to watch a video in exchange of coins.
/// </summary>
public class GOFreeStarsLabel : GameOverLabel
{
    public GameOverPage gameOverPage;
    [SerializeField] private Button btnRef;

    public int GamesFromFirstSessionMin = 3;
    public int GamesFromFirstSessionMax = 4;
    public int ViewTimesToReset = 3;
    public int GamesToDisplay1 = 9;
    public int MinScore1 = 3;
    public int GamesToDisplay2 = 5;
    public int MinScore2 = 10;

    private int gamesToPassFirstSession = 4;
    private int viewTimesCounter = 0;
    private int gamesCounter1 = 0;
    private int gamesCounter2 = 0;
    private int currentSessionCount = 0;
    private bool firstSession = true;

    /// <summary>
    /// Number of stars the players gets after video.
    /// </summary>
    public int WinStars = 25;

    /// <summary>
    /// Custom initializing.
    /// </summary>
    public override void Init()
    {
        if (!init)
        {
            viewTimesCounter = 0;
            gamesCounter1 = 0;
            gamesCounter2 = 0;
            firstSession = true;

            // The upper bound of the int Range is exclusive, so the +1 gives Min..Max inclusive,
            // which is 3 or 4 by default.
            gamesToPassFirstSession = UnityEngine.Random.Range(GamesFromFirstSessionMin, GamesFromFirstSessionMax + 1);

            EventManager.Instance.onPlayerDeath += OnGameEnd;
            init = true;
        }
    }

    /// <summary>
    /// Method called on game over.
    /// Used to track the conditions for apparition.
    /// </summary>
    public void OnGameEnd()
    {
        // first time open
        if (firstSession)
        {
            currentSessionCount++;
        }
        // two cases
        else
        {
            // A score counts toward only one bucket: 10 or more goes to counter 2, and 3 to 9 goes
            // to counter 1.
            if (GameManager.Instance.ActualScore >= MinScore2)
            {
                gamesCounter2++;
            }
            else if (GameManager.Instance.ActualScore >= MinScore1)
            {
                gamesCounter1++;
            }
        }
    }

    /// <summary>
    /// Checks if it needs to display or not.
    /// </summary>
    public override bool IsAvailable()
    {
        if (firstSession)
        {
            if (currentSessionCount >= gamesToPassFirstSession)
            {
                return true;
            }
        }
        else
        {
            if (gamesCounter1 >= GamesToDisplay1 || gamesCounter2 >= GamesToDisplay2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Video button callback
    /// Starts video
    /// </summary>
    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();

        if (GameManager.Instance.adsManager.IsRewardVideoAvailable) {
            GameManager.Instance.adsManager.ShowRewardBasedVideo(OnVideoEnd);
        }

        StartCoroutine("DisableButton");
    }

    //Called when the label gets activated.
	public override void Activate()
    {
        viewTimesCounter++;
        btnRef.interactable = true;

        // reset session
        if (viewTimesCounter >= ViewTimesToReset)
        {
            viewTimesCounter = 0;
            gamesCounter1 = 0;
            gamesCounter2 = 0;
            currentSessionCount = 0;
            firstSession = false;
        }
        
    }

    /// <summary>
    /// Video callback, on video end ok/false set the variables and update other necessary pages
    /// </summary>
    /// <param name="_success">True if the video was watched.</param>
    private void OnVideoEnd(bool _success)
    {
        if (_success)
        {
            // A watched video resets every counter and ends the first session, so the label
            // returns only once the score thresholds are met.
            viewTimesCounter = 0;
            gamesCounter1 = 0;
            gamesCounter2 = 0;
            currentSessionCount = 0;
            firstSession = false;

            // update label
            gameOverPage.DisplayEarned(WinStars);
            // Add coins
            GameManager.Instance.AddFreeStars(WinStars);

            // refresh game over to show no more videos
            gameOverPage.currentLabelNumber--;
            gameOverPage.DisplayRemaining(true);
            base.OnButton();
        }
    }

    /// <summary>
    /// Resets the label.
    /// </summary>
    public override void Reset()
    {
        viewTimesCounter = 0;
        gamesCounter1 = 0;
        gamesCounter2 = 0;
        currentSessionCount = 0;
        firstSession = true;

        // Picks the first-session length again, using the same inclusive range as Init.
        gamesToPassFirstSession = UnityEngine.Random.Range(GamesFromFirstSessionMin, GamesFromFirstSessionMax + 1);
    }

    private IEnumerator DisableButton()
    {
        btnRef.interactable = false;
        yield return new WaitForSeconds(4f);
        btnRef.interactable = true;
    }
}
