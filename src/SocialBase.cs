/// <summary>
/// Sign-in and leaderboards of one platform.
/// </summary>
public abstract class SocialBase
{
    public abstract void InitializeSocial();
    public abstract void LoginSocial();
    public abstract void PostScoreToLeaderboard(int _score, string _leaderboardId);
    public abstract void ShowLeaderboard();
}
