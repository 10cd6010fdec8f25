/*
 * Controls a jumping player that plays against a countdown. Each frame outside idle, Update lowers
 * currentTime toward zero and reports it through EventManager, and a touch begin calls OnTap,
 * which pushes the body sideways and up while canJump holds. When time runs out, StartDieCounter
 * launches DieCounterCoroutine, which waits automaticDeathTime more seconds and then sends the
 * death event. A perfect event refills the clock and cancels any pending death. isTimerActivated
 * keeps the coroutine from starting twice, startDieConterStarted makes Update start it once per
 * run-out, and the activate, idle, exit and deactivate methods reset both flags and stop the
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class TimePlayer : BasePlayer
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
    /// Seconds put on the clock by ActivatePlayer and by every onPlayerPerfect event.
    /// </summary>
    public float startTime = 5;
    public float dunkAddTime = 2;
    public float perfectAddTime = 4;
    public float currentMaxTime;

    /// <summary>
    /// Grace seconds after the clock reaches zero before DieCounterCoroutine sends the death event;
    /// dieCounter counts them up.
    /// </summary>
    public float automaticDeathTime = 5;
    private float dieCounter;

    private float currentTime;
    /// <summary>
    /// Stops Update from calling StartDieCounter again on every frame the clock stays at zero;
    /// cleared whenever the clock is refilled or the player is reset.
    /// </summary>
    private bool startDieConterStarted;

    private bool isTimerActivated;

    public bool canJump
    {
        get
        {
            // Reading canJump as false starts the die counter as a side effect, so OnTap with no
            // time left both refuses the jump and begins the grace period.
            bool result = !PlayerManager.isPlayerDead && currentTime > 0;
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

        if (!inIdleState)
        {
            // The clock runs only outside idle and is floored at zero; with startTime 5 it reaches
            // 0 after 5 seconds of play and the UI is sent 0, not a negative value.
            currentTime -= Time.deltaTime;
            currentTime = Mathf.Max(0, currentTime);

            if(currentTime <= 0 && !startDieConterStarted)
            {
                startDieConterStarted = true;
                Debug.Log("Start Die Counter");
                // Clearing isTimerActivated first makes StartDieCounter restart the grace period
                // from zero even if a coroutine was already pending.
                isTimerActivated = false;
                StartDieCounter();
            }
        }

        if (!PlayerManager.isPlayerDead)
        {
            EventManager.Instance.SendTimePlayerTime(currentTime);
        }
    }

    void FixedUpdate()
    {
        //Clamp the gravity of the player
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
        rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
    }

    public override void OnTap()
    {
        if (!canJump)
        {
            EventManager.Instance.SendOnNoMoreTaps();
            return;
        }

        if (!inIdleState)
        {
            // Releases the full freeze that ActivatePlayer sets before the tutorial is played,
            // leaving only x position frozen from then on.
            if (rb.constraints == (RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePosition))
            {
                rb.constraints = RigidbodyConstraints2D.FreezePositionX;
            }

            // Zeroing velocity first makes each jump's impulse independent of how fast the body
            // was falling.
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
                // With normalTap each tap alternates direction: modifier goes 1, -1, 1.
                modifier *= -1;
            }

            // With degree 45, pushForce 10 and modifier -1 the impulse is (-45, 10).
            rb.AddForce(new Vector2(degree * modifier, pushForce), ForceMode2D.Impulse);

            EventManager.Instance.SendOnPlayerJumpEvent();
        }
    }

    public void OnPlayerDeath()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        inIdleState = false;
        PlayerManager.isPlayerDead = true;
        //Turn the player visual into an animation ready state
        visual.PlayDeathAnimation();

        isTimerActivated = false;
        // StopCoroutine with a string only stops coroutines started by the same string form, which
        // is how StartDieCounter starts it.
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

        currentTime = startTime;

        gameObject.SetActive(true);

        visual.ActivateVisualPlayer();

        currentMaxTime = startTime;
        startDieConterStarted = false;
        dieCounter = 0;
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
            // On page index 0 the flag stays false, so the clock keeps running while gravity is
            // off.
            inIdleState = true;
        }

        dieCounter = 0;

        gameObject.SetActive(true);

        visual.ActivateVisualPlayer();

        //Play the respawn animation
        visual.PlayRespawnAnimation();

        startDieConterStarted = false;
        isTimerActivated = false;
        StopCoroutine("DieCounterCoroutine");
    }

    public override void ExitIdleState()
    {
        rb.gravityScale = ingameGravityScale;

        inIdleState = false;
        startDieConterStarted = false;

        // OnTap runs before the coroutine is stopped below, so a die counter that canJump starts
        // here when the clock is already at zero is cancelled at once.
        OnTap();

        isTimerActivated = false;
        StopCoroutine("DieCounterCoroutine");
    }

    public override void DeactivatePlayer()
    {
        gameObject.SetActive(false);

        inIdleState = false;
        startDieConterStarted = false;
        isTimerActivated = false;
        StopCoroutine("DieCounterCoroutine");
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
        Debug.Log("Pass");

        // The clock is refilled to startTime whatever _isPerfect holds, and any pending death is
        // cancelled.
        currentTime = startTime;
        dieCounter = 0;
        currentMaxTime = currentTime;
        isTimerActivated = false;
        startDieConterStarted = false;
        StopCoroutine("DieCounterCoroutine");
    }

    void StartDieCounter()
    {
        if(!isTimerActivated)
        {
            isTimerActivated = true;
            dieCounter = 0;
            StopCoroutine("DieCounterCoroutine");
            StartCoroutine("DieCounterCoroutine");
        }
    }

    IEnumerator DieCounterCoroutine()
    {
        // Loops while dieCounter is not above the limit; with automaticDeathTime 5 at 60 fps that
        // is about 300 frames.
        while(dieCounter <= automaticDeathTime)
        {
            dieCounter += Time.deltaTime;
            yield return null;
        }

        isTimerActivated = false;
        // Skips the event if the player already died by another path during the wait, so death is
        // not sent twice from here.
        if (!PlayerManager.isPlayerDead)
        {
            EventManager.Instance.SendPlayerDeathEvent();

            //Activate the next level layer for the player to interact with
            if (GameManager.Instance.deathLayer == null)
            {
                // Assigned only while unset, so a later timeout keeps the layer chosen first.
                GameManager.Instance.deathLayer = GameManager.Instance.levelLoader.GetNextLayerByThePlayer();
            }
        }
    }
}
