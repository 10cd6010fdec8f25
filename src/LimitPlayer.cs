using UnityEngine;
using System.Collections;

/// <summary>
/// Player with a limited number of jumps per round; running out starts a countdown to automatic
/// death.
/// </summary>
public class LimitPlayer : BasePlayer
{
    public float pushForce;
    public float ingameGravityScale;

    public float gravityMaxSpeed = 20f;
    public float degree = 45f;

    public bool normalTap = true;
    public float angularMaxSpeed = 10f;

    private bool inIdleState;

    private Vector2 lastPosition;
    private int modifier = 1;

    /// <summary>
    /// Tries awarded by a perfect pass (swishTries) versus a normal pass (maxTries).
    /// </summary>
    public int swishTries = 6;
    public int maxTries = 5;
    public int currentTries = 0;

    private bool isTimerActivated;

    public float automaticDeathTime = 5;
    private float dieCounter;

    private bool firstTap = true;

    public bool canJump
    {
        get
        {
            // Reading canJump has a side effect: when it is false, the die counter is started.
            bool result = !PlayerManager.isPlayerDead && currentTries > 0;
            if (!result)
            {
                StartDieCounter();
            }
            
            return result;
        }
    }

    void Start()
    {
        lastPosition = transform.position;
    }

    void Update()
    {
        if (!PlayerManager.isPlayerDead && (Input.touchCount == 1))
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                OnTap();
            }
        }

        //Record last position The more visual feedback with player mvoement
        lastPosition = transform.position;
    }

    void FixedUpdate()
    {
        //Clamp the gravity of the player
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
        rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
    }

    public override void OnTap()
    {
        // Without tries, the no-more-taps event fires and nothing else happens.
        if(!canJump)
        {
            EventManager.Instance.SendOnNoMoreTaps();
            return;
        }

        // The first tap after activation is swallowed and only clears firstTap, so it costs no
        // try.
        if (!inIdleState && !firstTap)
        {
            if (rb.constraints == (RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePosition))
            {
                rb.constraints = RigidbodyConstraints2D.FreezePositionX;
            }

            rb.velocity = Vector2.zero;

            //Make a normal tap with invers the modifer
            //Uknown tap will change the direction to the player last
            if (!normalTap)
            {
                //Invert if eh players move the other side
                modifier = (lastPosition.x > transform.position.x) ? 1 : -1;
            }
            else
            {
                modifier *= -1;
            }

            rb.AddForce(new Vector2(degree * modifier, pushForce), ForceMode2D.Impulse);

            // A try is spent only when the impulse is actually applied, never on idle or on the
            // swallowed first tap.
            currentTries --;

            EventManager.Instance.SendTimePlayerTime(currentTries);

            EventManager.Instance.SendOnPlayerJumpEvent();
        }

        firstTap = false;
    }

    public void OnPlayerDeath()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        inIdleState = false;
        PlayerManager.isPlayerDead = true;
        //Turn the player visual into an animation ready state
        visual.PlayDeathAnimation();

        // Death from any source cancels the pending automatic death, as in TimePlayer.
        isTimerActivated = false;
        StopCoroutine("DieCounterCoroutine");
    }

    void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        PlayerManager.isPlayerDead = true;
    }

    public override void ActivatePlayer()
    {
        //Freexe frame is the game is the tutorial one
        if (GameManager.Instance != null && !GameManager.Instance.userData.PlayedTutorial)
        {
            rb.constraints = (RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePosition);
        }

        inIdleState = false;

        rb.gravityScale = ingameGravityScale;

        PlayerManager.isPlayerDead = false;

        // Each activation restores the full try count and tells the UI through the same event that
        // TimePlayer uses for time.
        currentTries = maxTries;

        firstTap = true;

        EventManager.Instance.SendTimePlayerTime(currentTries);

        gameObject.SetActive(true);

        visual.ActivateVisualPlayer();

        // Cancels a die countdown left from the last round.
        isTimerActivated = false;
        StopCoroutine("DieCounterCoroutine");
    }

    public override void EnterIdleState()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        rb.rotation = 0;

        //Not if the game is within the shop
        if (UIManager.Instance.currentPageIndex != 0)
        {
            inIdleState = true;
        }
        
        gameObject.SetActive(true);

        visual.ActivateVisualPlayer();

        //Play the respawn animation
        visual.PlayRespawnAnimation();
    }
    public override void ExitIdleState()
    {
        rb.gravityScale = ingameGravityScale;

        // Tries are refilled before OnTap so the exit-idle jump isn't rejected by canJump.
        currentTries = maxTries;

        EventManager.Instance.SendTimePlayerTime(currentTries);

        inIdleState = false;

        OnTap();
    }

    public override void DeactivatePlayer()
    {
        gameObject.SetActive(false);

        inIdleState = false;
    }

    public override void RegisterToEvents()
    {
        //Detect when the player has lost the game
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;

        EventManager.Instance.onPlayerPerfect += OnPlayerPerfect;
    }

    public override void UnregisterToEvents()
    {
        //Detect when the player has lost the game
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;

        EventManager.Instance.onPlayerPerfect -= OnPlayerPerfect;
    }

    void OnPlayerPerfect(bool _isPerfect)
    {
        int newTries = _isPerfect ? swishTries : maxTries;
        // Tries add up rather than reset: 2 left plus a perfect pass with swishTries 6 gives 8.
        currentTries += newTries;
        EventManager.Instance.SendTimePlayerTime(currentTries);

        // With tries again, a pending automatic death is cancelled.
        isTimerActivated = false;
        StopCoroutine("DieCounterCoroutine");
    }

    void StartDieCounter()
    {
        if(!isTimerActivated)
        {
            // Set before starting so repeated canJump reads don't restart the countdown.
            isTimerActivated = true;
            dieCounter = 0;
            StopCoroutine("DieCounterCoroutine");
            StartCoroutine("DieCounterCoroutine");
        }
    }

    IEnumerator DieCounterCoroutine()
    {
        // Counts up in frame time from 0 until automaticDeathTime is passed, then sends death.
        while (dieCounter <= automaticDeathTime)
        {
            dieCounter += Time.deltaTime;
            yield return null;
        }

        isTimerActivated = false;
        EventManager.Instance.SendPlayerDeathEvent();
    }
}
