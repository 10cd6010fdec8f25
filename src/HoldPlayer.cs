using UnityEngine;

/// <summary>
/// Player that charges the jump while a single touch is held and launches it on release; vertical
/// impulse grows with hold time up to a cap.
/// </summary>
public class HoldPlayer : BasePlayer
{
    public float pushForce;
    public float maxMupltiplier;
    public float ingameGravityScale;

    public float gravityMaxSpeed = 20f;
    public float degree = 45f;

    public bool normalTap = true;
    public float angularMaxSpeed = 10f;

    private bool inIdleState;

    private Vector2 lastPosition;
    private int modifier = 1;
    private float currentHoldTime;

    public bool canScore;

    void Start ()
    {
        lastPosition = transform.position;
    }

	void Update ()
    {
        if(!PlayerManager.isPlayerDead && (Input.touchCount == 1))
        {
            if(Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Hold time accumulates every frame the lone touch stays down, whether or not it
                // moves; the timing is frame-rate independent.
                currentHoldTime += Time.deltaTime;
            }
            else if(Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // Release launches the jump. A second finger makes touchCount 2, so that frame
                // neither charges nor releases.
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
        // Angular speed is clamped symmetrically, so a spin in either direction can't exceed
        // angularMaxSpeed.
        rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
    }

    public override void OnTap()
    {
        if(!inIdleState)
        {
            // Only the exact tutorial freeze (rotation plus position) is lifted on the first jump;
            // any other constraint set is left as is.
            if(rb.constraints == (RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePosition))
            {
                rb.constraints = RigidbodyConstraints2D.FreezePositionX;
            }

            // Velocity is zeroed so each jump has the same strength regardless of the current fall
            // speed.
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
                // Normal tap alternates sides: modifier goes 1, -1, 1, so the first jump after
                // start goes left.
                modifier *= -1;
            }

            // Vertical impulse is pushForce times hold time, capped at maxMupltiplier seconds'
            // worth. With pushForce 10, maxMupltiplier 2: 0.5 s gives 5, 3 s gives 20. A
            // zero-length hold gives no lift.
            rb.AddForce(new Vector2(degree * modifier, Mathf.Min(pushForce * currentHoldTime, pushForce * maxMupltiplier)), ForceMode2D.Impulse);

            EventManager.Instance.SendOnPlayerJumpEvent();

            // Reset only after a jump, so a tap during idle keeps the time already charged.
            currentHoldTime = 0;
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

        currentHoldTime = 0;

        inIdleState = false;

        rb.gravityScale = ingameGravityScale;

        PlayerManager.isPlayerDead = false;

        gameObject.SetActive(true);

        visual.ActivateVisualPlayer();
    }

    /// <summary>
    /// Freezes the player for respawn. inIdleState stays false on page 0, so taps there still
    /// launch.
    /// </summary>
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

        inIdleState = false;

        // Leaving idle jumps immediately, using whatever hold time is stored.
        OnTap();
    }

    public override void DeactivatePlayer()
    {
        gameObject.SetActive(false);

        inIdleState = false;

        currentHoldTime = 0;
    }

    public override void RegisterToEvents()
    {
        //Detect when the player has lost the game
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        
        EventManager.Instance.onFinishLevel += OnFinishLevel;
    }

    public override void UnregisterToEvents()
    {
        //Detect when the player has lost the game
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
       
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
    }
}
