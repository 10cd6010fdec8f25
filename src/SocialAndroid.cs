using UnityEngine;

/// <summary>
/// Android sign-in and leaderboards through Unity's Social API.
/// </summary>
public class SocialAndroid : SocialBase
{
    /// <summary>
    /// Unity's Social API is ready as it is; a platform plug-in would be activated here.
    /// </summary>
    public override void InitializeSocial()
    {
    }

    public override void LoginSocial()
    {
        Social.localUser.Authenticate((bool _success) =>
        {
            Debug.Log("Social login: " + _success);
        });
    }

    /// <summary>
    /// Scores are only sent once the user is signed in.
    /// </summary>
    public override void PostScoreToLeaderboard(int _score, string _leaderboardId)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(_score, _leaderboardId, (bool _success) =>
            {
                Debug.Log("Score posted: " + _success);
            });
        }
    }

    public override void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
