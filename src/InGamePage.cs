/*
 * Drives the in-game HUD: score and coin counters, the per-mode timer or tap counter, and short
 * overlay animations for perfect shots, new best score, no more taps or time, and reverse passes.
 * Show reads the current gameplay type and subscribes only the EventManager handlers that mode
 * needs. Hide removes the same set, so both must see the same gameplay value. Handlers turn
 * overlays on and store an expiry time, and Update turns each one off once Time.time passes it.
 * Start picks between two sets of score widgets, and every later method works on whichever set was
 * chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class InGamePage : AbstractMenuPage
{

    [SerializeField]
    private Text currentTimeScore;
    [SerializeField]
    private Text uiScore;
    [SerializeField]
    private Animation best;
    [SerializeField]
    private GameObject tutorial;
    [SerializeField]
    private GameObject tutBtn;
    [SerializeField]
    private GameObject pausePage;

    [SerializeField]
    private Text uiCoins;
    [SerializeField]
    private Animator starAnimator;

    private float perfectShotTimer;

    private bool perfectShot;
    [SerializeField]
    private float perfectShotDuration = 1.5f;

    [SerializeField]
    private Animation perfect;
    [SerializeField]
    private Animation flappyPerfect;
    [SerializeField]
    private Animation scoreAnimation;
    [SerializeField]
    private AudioSource audioSource;


    [SerializeField]
    private Animation noMoreTaps;
    [SerializeField]
    private Animation noMoreTime;

    private float noMoreTapsTimer;
    private bool noMoreTapsActive;
    [SerializeField]
    private float noMoreTapsAnimDuration = 1.5f;

    private float noMoreTimeTimer;
    private bool noMoreTimeActive;
    [SerializeField]
    private float noMoreTimeAnimDuration = 1.5f;

    [SerializeField]
    private GameObject wallToWallArrow;

    [SerializeField]
    private Animation reversePass;

    [SerializeField]
    private string reversePassAnimName;

    private float reversePassTimer;

    private bool reversePassActive;
    [SerializeField]
    private float reversePassAnimDuration = 1.5f;

    [SerializeField]
    private Image timeProgress;

    [SerializeField]
    private GameObject timePrgressBg;

    [SerializeField]
    private Color newBestScoreColor;

    [SerializeField]
    private Color newBestScoreShadowColor;

    private bool didShowNewBest;

    [SerializeField]
    private Shadow scoreShadow;

    private Color defaultScoreColor;

    private Color defaultScoreShadowColor;

    [SerializeField]
    private Color colorForTimeUnder;

    [SerializeField]
    private Text cohortCurrentScore;

    [SerializeField]
    private Animation cohortPerfect;

    [SerializeField]
    private Animation cohortScoreAnim;

    [SerializeField]
    private Text normalCurretScore;

    [SerializeField]
    private Animation normalPerfect;

    [SerializeField]
    private Animation normalScoreAnim;

    [SerializeField]
    [Range(0, 1)]
    private float underWhatPercent;

    [SerializeField]
    private AudioClip[] bestScoreSounds;

    private bool tutorialFirstTime = true;




    /// <summary>
    /// Subscribes to skin changes here and not in Show, so the star animator follows skin changes
    /// even while the page is hidden.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        EventManager.Instance.onChangeSkin += OnChangeSkin;
        tutorialFirstTime = true;
    }

    /// <summary>
    /// Swaps uiScore, perfect and scoreAnimation to either the cohort or the normal widgets and
    /// activates the chosen score text. It then caches that text's colors, which Show uses to undo
    /// the new-best tint.
    /// </summary>
    void Start(){
        if (GameManager.Instance.UseSwishAnim)
        {
            uiScore = cohortCurrentScore;
            perfect = cohortPerfect;
            scoreAnimation = cohortScoreAnim;
        }
        else {
            uiScore = normalCurretScore;
            perfect = normalPerfect;
            scoreAnimation = normalScoreAnim;
        }

        uiScore.gameObject.SetActive(true);
        scoreShadow = uiScore.gameObject.GetComponent<Shadow>();
        defaultScoreShadowColor = scoreShadow.effectColor;
        defaultScoreColor = uiScore.color;
    }

    public override void Show()
    {
        base.Show();
        uiCoins.text = GameManager.Instance.TotalCoins.ToString();
        uiScore.text = GameManager.Instance.LevelCollectCoins.ToString();
        uiScore.color = defaultScoreColor;
        scoreShadow.effectColor = defaultScoreShadowColor;
        EventManager.Instance.onPlayerCoin += OnPlayerCoin;
        container.SetActive(true);

        best.gameObject.SetActive(false);

        didShowNewBest = false;
        timeProgress.gameObject.SetActive(false);
        timePrgressBg.SetActive(false);

        perfect.gameObject.SetActive(false);
        flappyPerfect.gameObject.SetActive(false);

        // The tutorial overlay opens at most once per lifetime of this component, and only when
        // the game came from the tutorial; OnTutBtn closes it.
        if (tutorialFirstTime && GameManager.Instance.fromTutorial)
        {
            tutorialFirstTime = false;
            tutorial.SetActive(true);
            tutBtn.SetActive(true);
        }
        Debug.Log(GameManager.Instance.currentLevel.currentGameplay.ToString());
        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.TimePlayer || GameManager.Instance.currentLevel.currentGameplay == PlayerType.LimitPlayer)
        {

            EventManager.Instance.onTimePlayerTime += ChangeTimeText;
            currentTimeScore.gameObject.SetActive(true);

            // Limit mode shows the remaining tries as a white count and reacts to onNoMoreTaps
            // with the taps overlay. Time mode reacts to the same event with the time overlay and
            // shows the progress bar.
            if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.LimitPlayer)
            {
                EventManager.Instance.onNoMoreTaps += ActivateNoMoreTaps;
                currentTimeScore.text = GameManager.Instance.playerManager.GetCurrentTries.ToString("N0");
                currentTimeScore.color = Color.white;
            }
            else
            {
                EventManager.Instance.onNoMoreTaps += ActivateNoMoreTime;

                timeProgress.gameObject.SetActive(true);
                timePrgressBg.SetActive(true);
            }
        }
        else
        {
            currentTimeScore.gameObject.SetActive(false);
        }

        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
        {
            EventManager.Instance.onUnderpass += ActivateReversePass;
        }

        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.WallToWall){
            wallToWallArrow.SetActive(true);
  

            EventManager.Instance.onPlayerHitWall += OnChangeDirection;    
        }
        else
        {
            wallToWallArrow.SetActive(false);
        }

        GameManager.Instance.adsManager.ShowBanner();

    }


    void OnShowBanner(float _height){
    
    }
  
    /// <summary>
    /// Rotates the wall-to-wall arrow by 180 degrees on each wall hit, so its direction alternates
    /// with every hit.
    /// </summary>
    void OnChangeDirection(){
        Debug.Log("Change Dir");
        wallToWallArrow.transform.Rotate(new Vector3(0, 0, 180));
    }

    /// <summary>
    /// Receives the remaining time or tries from onTimePlayerTime and writes it as a whole number.
    /// </summary>
    void ChangeTimeText(float _time){

        currentTimeScore.text = _time.ToString("N0");

        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.TimePlayer)
        {
            // The bar is refreshed only while _time / 100 is at most 3, i.e. _time at most 300.
            // Fill is _time over currentMaxTime: for example 150 of 300 gives 0.5, which stays the
            // default blue if underWhatPercent is 0.3. At 60 of 300 the fill is 0.2, which is
            // below 0.3, so colorForTimeUnder is used.
            if (_time / 100 <= 3f)
            {

                timeProgress.fillAmount = _time / ((TimePlayer)GameManager.Instance.playerManager.currentPlayer).currentMaxTime;
                if (timeProgress.fillAmount < underWhatPercent)
                {
                    timeProgress.color = colorForTimeUnder;
                }
                else
                {
                    timeProgress.color = new Color(23/255f, 185/255f, 255/255f,1f);
                }
            }
        }
        else if(GameManager.Instance.currentLevel.currentGameplay == PlayerType.LimitPlayer){
            // In limit mode the counter turns red once 3 or fewer remain. Show resets it to white.
            if(_time <=3f){
                currentTimeScore.color = Color.red;
            }
        }
    }

    void OnChangeSkin(PlayerSkin _skin)
    {
        if (_skin.environment.starUIController != null)
        {
            starAnimator.runtimeAnimatorController = _skin.environment.starUIController;
        }
    }

    /// <summary>
    /// Unsubscribes by reading currentGameplay again, so it must still hold the value it had when
    /// Show ran; otherwise a handler added there would stay registered.
    /// </summary>
    public override void Hide(OnHideAnimationEnd _hide)
    {
        base.Hide(_hide);
        EventManager.Instance.onPlayerCoin -= OnPlayerCoin;

        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.TimePlayer || GameManager.Instance.currentLevel.currentGameplay == PlayerType.LimitPlayer)
        {
            EventManager.Instance.onTimePlayerTime -= ChangeTimeText;
            if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.TimePlayer)
            {
                EventManager.Instance.onNoMoreTaps -= ActivateNoMoreTime;
            }
            else
            {
                EventManager.Instance.onNoMoreTaps -= ActivateNoMoreTaps;
            }

        }

        // underpass call
        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
        {
            EventManager.Instance.onUnderpass -= ActivateReversePass;
        }
        Debug.Log(GameManager.Instance.currentLevel.currentGameplay);
        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.WallToWall)
        {
            Debug.Log("Unregister");
            EventManager.Instance.onPlayerHitWall -= OnChangeDirection;
        }
    }

    /// <summary>
    /// Each timed overlay is hidden on the first frame where Time.time reaches its stored expiry.
    /// While Time.timeScale is 0 during a pause, Time.time does not advance, so overlays stay
    /// visible until the game resumes.
    /// </summary>
    void Update()
    {
        if (perfectShot && Time.time >= perfectShotTimer)
        {
            perfectShot = false;
            if (GameManager.Instance.playerManager.currentPlayerType == PlayerType.FlappyPlayer)
            {
                flappyPerfect.gameObject.SetActive(false);
            }
            else
            {
                perfect.gameObject.SetActive(false);
            }
        }

        if (reversePassActive && Time.time >= reversePassTimer)
        {
            reversePassActive = false;
            reversePass.gameObject.SetActive(false);
        }

        if (noMoreTapsActive && Time.time >= noMoreTapsTimer)
        {
            noMoreTapsActive = false;
            noMoreTaps.gameObject.SetActive(false);
        }

        if (noMoreTimeActive && Time.time >= noMoreTimeTimer)
        {
            noMoreTimeActive = false;
            noMoreTime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The score shows LevelCollectCoins divided by CoinMultiplier, and the coin counter shows the
    /// saved total plus this level's coins.
    /// </summary>
    void OnPlayerCoin(int _points)
    {
        uiScore.text = (GameManager.Instance.LevelCollectCoins / GameManager.Instance.CoinMultiplier).ToString();
        uiCoins.text = (GameManager.Instance.TotalCoins + GameManager.Instance.LevelCollectCoins).ToString();

        if(scoreAnimation!= null){
            scoreAnimation.Play();
        }
        // In endless levels, crossing the level's BestScore triggers the new-best display once per
        // Show, because didShowNewBest is reset there. While the score is not above the best, a
        // visible best badge is hidden.
        if (GameManager.Instance.currentLevel.isendless && GameManager.Instance.LevelCollectCoins > 0)
        {
            if ((GameManager.Instance.LevelCollectCoins / GameManager.Instance.CoinMultiplier) > GameManager.Instance.currentLevel.BestScore && !didShowNewBest)
            {
                ActivateBestScore();
            }
            else if (best.gameObject.activeInHierarchy)
            {
      
                best.gameObject.SetActive(false);
            }
        }

        // A coin event worth 2 or more points counts as a perfect shot.
        if (_points >= 2){
            ActivatePerfectScore();
        }
    }

    public void OnTutBtn(){
        tutBtn.SetActive(false);
        tutorial.SetActive(false);
        GameManager.Instance.playerManager.ExitTutorialMode();
    }

    /// <summary>
    /// Tints the score with the new-best colors and plays a random clip from bestScoreSounds, which
    /// must not be empty. OnIdleAnimation then switches the badge to its idle loop after the start
    /// clip ends.
    /// </summary>
    void ActivateBestScore()
    {
        didShowNewBest = true;
        uiScore.color = newBestScoreColor;
        scoreShadow.effectColor = newBestScoreShadowColor;

        best.gameObject.SetActive(true);

        best.Play("BestScoreStart");
        audioSource.clip = bestScoreSounds[Random.Range(0, bestScoreSounds.Length)];
        audioSource.Play();
        StartCoroutine(OnIdleAnimation());
    }

    /// <summary>
    /// Sets the expiry that Update checks, then shows the flappy variant or the regular perfect
    /// badge. For the regular badge it plays the start clip matching the chosen widget set, and
    /// OnIdlePerfect follows it with the idle clip.
    /// </summary>
    void ActivatePerfectScore()
    {
        perfectShot = true;
        perfectShotTimer = Time.time + perfectShotDuration;
        if (GameManager.Instance.playerManager.currentPlayerType == PlayerType.FlappyPlayer)
        {
            flappyPerfect.gameObject.SetActive(true);
            flappyPerfect.Play();
        }
        else
        {
            perfect.gameObject.SetActive(true);
            if (!GameManager.Instance.UseSwishAnim)
            {
                perfect.Play("PerfectShotStart");
            }
            else
            {
                perfect.Play("CohortPerfectShotStart");
            }
            StartCoroutine("OnIdlePerfect");
        }
        GameManager.Instance.audioManager.PlayPerfectShot();
    }

    /// <summary>
    /// Shows the no-more-time overlay only in time mode, when the current TimePlayer can no longer
    /// jump and the overlay is not already up, so repeated events do not restart it.
    /// </summary>
    void ActivateNoMoreTime()
    {

        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.TimePlayer &&
            !((TimePlayer)GameManager.Instance.playerManager.currentPlayer).canJump && !noMoreTimeActive)
        {
            noMoreTimeActive = true;
            noMoreTimeTimer = Time.time + noMoreTimeAnimDuration;
            noMoreTime.gameObject.SetActive(true);
            noMoreTime.Play();
        }
    }

    /// <summary>
    /// Same guard as ActivateNoMoreTime, but for LimitPlayer and the no-more-taps overlay.
    /// </summary>
    void ActivateNoMoreTaps()
    {

        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.LimitPlayer &&
            !((LimitPlayer)GameManager.Instance.playerManager.currentPlayer).canJump && !noMoreTapsActive)
        {
            noMoreTapsActive = true;
            noMoreTapsTimer = Time.time + noMoreTapsAnimDuration;
            noMoreTaps.gameObject.SetActive(true);
            noMoreTaps.Play();
        }
    }

    /// <summary>
    /// In three-point-limit mode, onUnderpass shows the reverse-pass overlay only when the current
    /// DefaultPlayer's canScore is false. Unlike the other overlays it can be restarted while
    /// already showing.
    /// </summary>
    void ActivateReversePass()
    {
        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit &&
            !((DefaultPlayer)GameManager.Instance.playerManager.currentPlayer).canScore)
        {
            reversePassActive = true;
            reversePassTimer = Time.time + reversePassAnimDuration;
            reversePass.gameObject.SetActive(true);
            reversePass.Play();
        }
    }

    IEnumerator OnReveserPassAnim()
    {
        while (reversePass.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        reversePass.Play();
    }

    /// <summary>
    /// Polls once per frame until the start animation stops, then loops the idle clip.
    /// </summary>
    IEnumerator OnIdleAnimation()
    {
        while (best.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        best.Play("BestScoreIdle");
    }

    IEnumerator OnIdlePerfect()
    {
        while (perfect.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        if (GameManager.Instance.UseSwishAnim)
        {
            perfect.Play("CohortPerfectShotIdle");
        }
        else
        {
            perfect.Play("PerfectShotIdle");
        }
    }

    /// <summary>
    /// Pausing sets Time.timeScale to 0, which freezes Time.time and so also holds every overlay
    /// timer in Update.
    /// </summary>
    public void OnPauseGame()
    {
        pausePage.SetActive(true);
        Time.timeScale = 0;
    }

    public void OnResumeGame()
    {
        pausePage.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Acts only while the HUD container is active. Without the continue popup, the app going to
    /// background opens the pause page. With the popup open, time is frozen on pause and restored
    /// on resume without showing the pause page.
    /// </summary>
    void OnApplicationPause(bool _status)
    {
        if (container.activeSelf && _status && !UIManager.Instance.IsContinuePopupAvtive)
        {
            OnPauseGame();
        }
        else if(container.activeSelf && _status && UIManager.Instance.IsContinuePopupAvtive){
            Debug.Log("InGamePage OnApplicationPaused pause");
            Time.timeScale = 0;
        }
        else if(container.activeSelf && !_status && UIManager.Instance.IsContinuePopupAvtive){
            Debug.Log("InGamePage OnApplicationPaused unpause");
            Time.timeScale = 1;
        }
    }
}
