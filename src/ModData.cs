/*
 * Card for one game mode, identified by playerType and world, that shows level progress and
 * endless-mode stars from saved data and starts either the normal levels or the endless run.
 * OnEnable refreshes the display and sets nextStarTreshold from the saved stars. After an endless
 * loss that sets a new best, the score is saved and the stars are recomputed. A popup about the
 * next star may then open a second later, moving nextStarTreshold up so the same band is not
 * announced twice.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModData : MonoBehaviour {

    public PlayerType playerType;
    public World world;
    public PlayerVisuals playerVisual;

    [SerializeField]
    private Text uiLevelCurrent;
    [SerializeField]
    private Text uiLevelMax;

    [SerializeField]
    private Text uiEndlessCurrent;
    [SerializeField]
    private Text uiEndlessNext;

    [SerializeField]
    private Image progressBar;
    [SerializeField]
    private GameObject modeFinished;
    [SerializeField]
    private GameObject endlessModeFinished;

    /// <summary>
    /// Endless scores that earn one, two and three stars; the bands in StarsNb and
    /// ShowNextStarPopup assume first &lt; second &lt; third.
    /// </summary>
    [SerializeField]
    private int firstStarLimit;
    [SerializeField]
    private int secondStarLimit;
    [SerializeField]
    private int thirdStarLimit;

    [SerializeField]
    private GameObject uiZeroStar;
    [SerializeField]
    private GameObject uiFirstStar;
    [SerializeField]
    private GameObject uiSecondStar;
    [SerializeField]
    private GameObject uiThirdStar;

    public string endlessLevel;
    public string[] levels;

    private bool topToBottom = true;
    /// <summary>
    /// Lowest best score that still triggers the next-star popup; int.MaxValue once three stars are
    /// held.
    /// </summary>
    private int nextStarTreshold;


    private void OnEnable ()
    {
        Init(GameManager.Instance.userData.GetModInfo(playerType, world));
    }

    private void OnPlayerDeath()
    {
        // Only reacts when an endless run of this card's player type is the current level; Invoke
        // delays the popup by one second and calls it by name.
        if (GameManager.Instance.currentLevel.isendless && GameManager.Instance.currentLevel.currentGameplay == playerType)
        {
            Invoke("ShowNextStarPopup", 1.0f);
        }
    }

    private void ShowNextStarPopup()
    {
        LevelInformation info = GameManager.Instance.userData.GetModInfo(playerType, world);

        // Example with limits 10, 20 and 30 and a threshold of 10: a best of 15 opens the popup
        // with target 20 and raises the threshold to 20, so a later best of 18 opens nothing.
        if (info.endlessMaxScore >= firstStarLimit && info.endlessMaxScore < secondStarLimit && info.endlessMaxScore >= nextStarTreshold)
        {
            nextStarTreshold = secondStarLimit;
            UIManager.Instance.nextStarPopup.OpenPopup(info.currentStars, info.endlessMaxScore, secondStarLimit);
        }
        else if (info.endlessMaxScore >= secondStarLimit && info.endlessMaxScore < thirdStarLimit && info.endlessMaxScore >= nextStarTreshold)
        {
            nextStarTreshold = thirdStarLimit;
            UIManager.Instance.nextStarPopup.OpenPopup(info.currentStars, info.endlessMaxScore, thirdStarLimit);
        }else if (info.endlessMaxScore >= thirdStarLimit && info.endlessMaxScore >= nextStarTreshold)
        {
            nextStarTreshold = int.MaxValue;
            UIManager.Instance.nextStarPopup.OpenPopup(info.currentStars, info.endlessMaxScore, int.MaxValue);
        }

        
    }

    private void Init(LevelInformation _levelinfo) {
		if (_levelinfo != null) {
			uiLevelCurrent.text = _levelinfo.finishedLevels.Count.ToString ();
			uiLevelMax.text = " / " + levels.Length;
            modeFinished.SetActive (_levelinfo.finishedLevels.Count == levels.Length);
			// Fraction of finished levels; for example, 3 of 12 gives 0.25.
			progressBar.fillAmount = (float)_levelinfo.finishedLevels.Count / levels.Length;
            topToBottom = _levelinfo.topToBottom;
			// Shows exactly one star graphic and the next target; any value other than 1, 2 or 3
			// is treated as zero stars.
			switch (_levelinfo.currentStars) {
			case 1:
				uiZeroStar.SetActive (false);
				uiFirstStar.SetActive (true);
				uiSecondStar.SetActive (false);
				uiThirdStar.SetActive (false);
				endlessModeFinished.SetActive (false);
				uiEndlessCurrent.text = _levelinfo.endlessMaxScore.ToString ();
				uiEndlessNext.text = " | " + secondStarLimit;
                nextStarTreshold = secondStarLimit;
				break;
			case 2:
				uiZeroStar.SetActive (false);
				uiFirstStar.SetActive (false);
				uiSecondStar.SetActive (true);
				uiThirdStar.SetActive (false);
				endlessModeFinished.SetActive (false);
				uiEndlessCurrent.text = _levelinfo.endlessMaxScore.ToString ();
				uiEndlessNext.text = " | " + thirdStarLimit;
                nextStarTreshold = thirdStarLimit;
                break;
			case 3:
				uiZeroStar.SetActive (false);
				uiFirstStar.SetActive (false);
				uiSecondStar.SetActive (false);
				uiThirdStar.SetActive (true);
				endlessModeFinished.SetActive (true);
				uiEndlessCurrent.text = _levelinfo.endlessMaxScore.ToString ();
				uiEndlessNext.text = string.Empty;
                nextStarTreshold = int.MaxValue;
                break;
			default:
				uiZeroStar.SetActive (true);
				uiFirstStar.SetActive (false);
				uiSecondStar.SetActive (false);
				uiThirdStar.SetActive (false);
				endlessModeFinished.SetActive (false);
				uiEndlessCurrent.text = _levelinfo.endlessMaxScore.ToString ();
				uiEndlessNext.text = " | " + firstStarLimit;
                nextStarTreshold = firstStarLimit;
				break;
			}
		}
	}

	public void OnPlayNormalMode () {
        GameManager.Instance.audioManager.PlayButtonSound ();
        Debug.Log("Top to bottom: " + topToBottom);
        // Hands the level list and the saved mode info to GameManager before switching to page 4.
        GameManager.Instance.currentPageLevel = new LevelParameters (levels, GameManager.Instance.userData.GetModInfo (playerType, world), playerVisual,playerType, world);
		UIManager.Instance.ChangePage (4);
	}

	public void OnPlayEndlessMode () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		// Endless runs pass id 0, the saved endless best and only a lose callback; the finish,
		// continue and unlock callbacks are null.
		LevelInfo info = new LevelInfo (world, playerType, playerVisual, endlessLevel, true, false, true, 0, 0 , GameManager.Instance.userData.GetModeEndless (playerType, world),  topToBottom, null, new LevelInfo.OnEndLevelAction (OnLoseEndless), null, null);
        EventManager.Instance.SendOnStartGameEvent(info, false);
        UIManager.Instance.ChangePage (MenuPages.MAIN_GAME);


        GameManager.Instance.playerManager.currentPlayer.OnTap();
    }

	public void OnLoseEndless (int _score) {
		// Integer division by CoinMultiplier drops any remainder; for example, 257 with a
		// multiplier of 10 gives 25.
		int newscore = _score / GameManager.Instance.CoinMultiplier;
		// Only a new best is posted, saved and rescored; the game-over page opens either way.
		if (newscore > GameManager.Instance.userData.GetModeEndless (playerType, world)) {
			GameManager.Instance.social.PostToLeaderboard (newscore, playerType, world);
			GameManager.Instance.userData.SetModEndless (playerType, world, newscore);
			GameManager.Instance.userData.SetModCurrentStars (playerType, world, StarsNb(newscore));
            OnPlayerDeath();
        }
		UIManager.Instance.ChangePage (MenuPages.GAME_OVER);
	}

	/// <summary>
	/// Maps a score to 0 to 3 stars by band and never returns fewer than the saved count: with
	/// limits 10, 20 and 30, a score of 25 gives 2, but 3 if three are already saved.
	/// </summary>
	private int StarsNb (int _score) {
		int star = 0;
		if (_score >= firstStarLimit && _score < secondStarLimit) {
			star = 1;
		} else if (_score >= secondStarLimit && _score < thirdStarLimit) {
			star = 2;
		} else if (_score >= thirdStarLimit) {
			star = 3;	
		}

		int s = GameManager.Instance.userData.GetModInfo (playerType, world).currentStars;

		if (star >= s) {
			return star;
		} else {
			return s;
		}
	}
}
