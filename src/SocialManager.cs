/*
 * Connects a social handler for leaderboards once a network ping succeeds, posts scores to
 * leaderboard ids chosen by game mode, and restores purchases by product id. Start subscribes
 * RestorePurchase to IAPButton.OnRestoreItem, creates the handler and pings with Initialize and
 * StartInternetConnection as callbacks. Initialize logs in and sets isInitialized, which gates
 * posting and showing leaderboards. Until then, retries come from CheckInit, from a coroutine that
 * pings every five seconds, and from resuming the app. The coroutine and resume retries run only
 * while the current page index is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Manage google reporting leaderboards.
/// </summary>
public class SocialManager : MonoBehaviour
{
    [Header("IOS leaderboards ids")]
    [SerializeField] private string iosMain;

    [SerializeField] private string iosLongShot;

    [SerializeField] private string iosWallToWall;

    [SerializeField] private string iosTimeLimit;

    [SerializeField] private string iosBoomerang;

    [SerializeField] private string iosEgyptian;

    [SerializeField] private string iosCenterPivot;

    [SerializeField] private string iosDefaultFourBall;

    [Header("Android leaderboars ids")]
    [SerializeField] private string androidMain;

    [SerializeField] private string androidLongShot;

    [SerializeField] private string androidWallToWall;

    [SerializeField] private string androidTimeLimit;

    [SerializeField] private string androidBoomerang;

    [SerializeField] private string androidEgyptian;

    [SerializeField] private string androidDoublePairs;

    [SerializeField] private string androidCenterPivot;

    [SerializeField] private string androidDefaultFourBall;
    [SerializeField] private string androidReverseMain;

    /// <summary>
    /// Created in Start before any ping is sent, so Initialize, PostToLeaderboard and
    /// ShowLeaderboard find it set.
    /// </summary>
    private SocialBase socialHandler;
    /// <summary>
    /// Set to true only in Initialize and never cleared here. Every retry path stops once it is
    /// true, and score posts are dropped while it is false.
    /// </summary>
    private bool isInitialized = false;

    private void Start()
    {
        IAPButton.OnRestoreItem += RestorePurchase;
        socialHandler = new SocialAndroid();
        GameManager.Instance.network.SilentPingService(Initialize, StartInternetConnection);
    }

    public void CheckInit()
    {
        // Skips the ping once already initialized, so callers can invoke this freely.
        if (!isInitialized)
        {
            GameManager.Instance.network.SilentPingService(Initialize, StartInternetConnection);
        }
    }

    private void Initialize()
    {
        socialHandler.InitializeSocial();
        socialHandler.LoginSocial();
        isInitialized = true;
    }

    private void StartInternetConnection()
    {
        StartCoroutine(CheckInternetConnection());
    }

    private IEnumerator CheckInternetConnection()
    {
        // The loop ends as soon as Initialize runs or the player leaves page index 0. Each pass
        // pings with only the success callback, so a failed ping does not start another coroutine.
        while (!isInitialized && UIManager.Instance.currentPageIndex == 0)
        {
            GameManager.Instance.network.SilentPingService(Initialize);
            yield return new WaitForSeconds(5f);
        }
    }

    private void OnApplicationPause(bool _status)
    {
        // _status is false when the app resumes, so the retry happens on return from the
        // background and not on leaving.
        if (!_status && !isInitialized && UIManager.Instance.currentPageIndex == 0)
        {
            GameManager.Instance.network.SilentPingService(Initialize);
        }
    }

    /// <summary>
    /// Post the current score.
    /// </summary>
    /// <param name="_bestScore">Score to post.</param>
    /// <param name="_gameMode">Game mode used to pick the leaderboard.</param>
    /// <param name="_world">World of the played level.</param>
    public void PostToLeaderboard(int _bestScore, PlayerType _gameMode, World _world)
    {
        // Scores posted before initialization are discarded, not queued.
        if (isInitialized)
        {
            string id = GetLdbIdsFrom(_gameMode, _world);
            socialHandler.PostScoreToLeaderboard(_bestScore, id);
        }
    }

    public void ShowLeaderboard()
    {
        if (isInitialized)
        {
            socialHandler.ShowLeaderboard();
        }
        else
        {
            UIManager.Instance.OpenInformationPopup("No Internet", "Connect to the internet to access leaderboards", "OK");
        }
    }

    private string GetLdbIdsFrom(PlayerType _gameMode, World _world)
    {
        switch (_gameMode)
        {
            // Default01, Default02 and Default03 share the Main board, as does any mode not
            // listed, through the default case.
            case PlayerType.Default01:
            case PlayerType.Default02:
            case PlayerType.Default03:
                return GetLdbId(LdbIds.Main);
            case PlayerType.ThreePointLimit:
                return GetLdbId(LdbIds.LongShot);
            case PlayerType.WallToWall:
                return GetLdbId(LdbIds.WallToWall);
            case PlayerType.TimePlayer:
                return GetLdbId(LdbIds.TimeLimit);
            default:
                return GetLdbId(LdbIds.Main);
        }
    }

    public void RestorePurchase(string _prodId)
    {
        switch (_prodId)
        {
            // Unlocks all levels and rebuilds the level selector so the newly opened levels show
            // at once.
            case "dunkLevels":
                GameManager.Instance.userData.UnlockAllLevels();
                UIManager.Instance.levelSelector.SetupData();
                break;
            case "dunkVIP":
                GameManager.Instance.userData.UnlockAllLevels();
                GameManager.Instance.RemoveAds();
                // The VIP restore also removes ads, sets a coin modifier of 3 and unlocks the
                // character returned by GetVipCharacter.
                GameManager.Instance.SetCoinModifier(3);
                GameManager.Instance.userData.UnlockCharacter(GameManager.Instance.playerManager.GetVipCharacter());
                UIManager.Instance.levelSelector.SetupData();
                break;
            default:
                // Any other product id is looked up as a character store id; the mapped skin is
                // unlocked and ads are removed.
                GameManager.Instance.UnlockCharacter(GameManager.Instance.playerManager.GetSkinIdByStoreId(_prodId));
                GameManager.Instance.RemoveAds();
                break;
        }
    }

    private string GetLdbId(LdbIds _ldbId)
    {
        // Each case returns the matching Android id field, and any value not listed falls back to
        // androidMain.
        switch (_ldbId)
        {
            case LdbIds.Main:
                return androidMain;

            case LdbIds.LongShot:
                return androidLongShot;

            case LdbIds.WallToWall:
                return androidWallToWall;

            case LdbIds.TimeLimit:
                return androidTimeLimit;

            default:
                return androidMain;
        }
    }
}
