/*
 * Shows a game over label that sends the player to a store page. It appears only once login and
 * game totals reach their minimums, on every gamesToDisplay-th loss, and while best score and
 * login count stay under their caps. Pressing it hides the label, logs the base analytics event,
 * then opens googleLink.
 */
using UnityEngine;

public class GOTryOurNewGame : GameOverLabel
{
    public int totalLogins = 2;
    public int totalGames = 4;
    public int gamesToDisplay = 2;
    public int DontShowAfterBestScoreOver = 15;
    public int DontShowAfterTotalSessionsOver = 16;
    public string googleLink = "market://details?id=com.norsatra.balls";
    public string iosLink = "itms-apps://itunes.apple.com/app/idYOUR_ID";

    public override bool IsAvailable()
    {
        // With the defaults, TotalLogin 3, TotalGamesPlayed 5, PlaysLost 6 and BestScore 12 pass
        // every test, while TotalLogin 16 fails the last one.
        return GameManager.Instance.userData.TotalLogin >= totalLogins &&
            GameManager.Instance.userData.TotalGamesPlayed >= totalGames &&
            GameManager.Instance.PlaysLost % gamesToDisplay == 0
            && GameManager.Instance.BestScore < DontShowAfterBestScoreOver
            && GameManager.Instance.userData.TotalLogin < DontShowAfterTotalSessionsOver;
    }

    /// <summary>
    /// Method called on button
    /// </summary>
    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        base.OnButton();
        Application.OpenURL(googleLink);
    }
}
