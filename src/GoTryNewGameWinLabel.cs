/*
 * Game-over label that opens the Android store link when the player has enough logins and games
 * played, the won-play count is a multiple of gamesToDisplay, and both the best score and the
 * login count are still below their cut-offs.
 */
using UnityEngine;

public class GoTryNewGameWinLabel : GameOverLabel {

    public int totalLogins = 2;
    public int totalGames = 4;
    public int gamesToDisplay = 2;

    public int DontShowAfterBestScoreOver = 15;
    public int DontShowAfterTotalSessionsOver = 16;

    public string googleLink = "market://details?id=com.example.balls";
    public string iosLink = "itms-apps://itunes.apple.com/app/idYOUR_ID";


    public override bool IsAvailable () {
        // Example: 3 logins, 5 games, 4 plays won and a best of 10 show the label; 16 logins hide
        // it.
        return GameManager.Instance.userData.TotalLogin >= totalLogins 
            && GameManager.Instance.userData.TotalGamesPlayed >= totalGames
            && GameManager.Instance.PlaysWon % gamesToDisplay == 0
            && GameManager.Instance.BestScore < DontShowAfterBestScoreOver
            && GameManager.Instance.userData.TotalLogin < DontShowAfterTotalSessionsOver;
    }

    public override void OnButton () {
        GameManager.Instance.audioManager.PlayButtonSound ();
        base.OnButton ();
        Application.OpenURL (googleLink);
    }
}
