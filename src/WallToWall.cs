/*
 * Drives a player whose every tap gives the same impulse, with the horizontal sign held in
 * modifier, which changes only when the wall-hit event arrives. Update calls OnTap on a single
 * touch begin and records the position that OnPlayerHitWall later compares against, while
 * FixedUpdate caps speed and spin. The lifecycle methods switch gravity, the idle flag and
 * PlayerManager's dead flag, and RegisterToEvents hooks death, finish and wall hits.
 */
using UnityEngine;

public class WallToWall : BasePlayer
{
    public float pushForce;
    public float ingameGravityScale;

    public float gravityMaxSpeed = 20f;
    public float degree = 45f;
    [HideInInspector]public bool normalTap = true;
    public float angularMaxSpeed = 10f;

    private bool inIdleState;

    private Vector2 lastPosition;
    /// <summary>
    /// Sign of the x impulse; not reset by ActivatePlayer, so the direction carries over into the
    /// next run.
    /// </summary>
    public int modifier = 1;

    void Start()
    {
        lastPosition = transform.position;
    }

    void Update()
    {
        if (!PlayerManager.isPlayerDead && (Input.touchCount == 1))
        {
            // TouchPhase.Began fires once per touch, so holding a finger down gives a single jump.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                OnTap();
            }
        }

        //Record last position The more visual feedback with player mvoement
        lastPosition = transform.position;
    }

    /// <summary>
    /// Vector3.ClampMagnitude scales the whole velocity down: with gravityMaxSpeed 20, a velocity
    /// of (30, 40) with length 50 becomes (12, 16).
    /// </summary>
    void FixedUpdate()
    {
        //Clamp the gravity of the player
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
        rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -angularMaxSpeed, angularMaxSpeed);
    }

    public override void OnTap()
    {
        if (!inIdleState)
        {
            if (rb.constraints == (RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePosition))
            {
                // Lifts the tutorial freeze entirely, so the x impulse moves the body from the
                // first jump.
                rb.constraints = RigidbodyConstraints2D.None;
            }

            rb.velocity = Vector2.zero;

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
    }

    public void OnPlayerHitWall()
    {
        // Compares with the position recorded in the last Update: if x went from 2.0 to 1.8,
        // modifier is -1 and later jumps push left; no change or a rise gives 1.
        modifier = (lastPosition.x > transform.position.x) ? -1 : 1;
        Debug.Log("Change Modfier");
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

        gameObject.SetActive(true);

        visual.ActivateVisualPlayer();
    }

    public override void EnterIdleState()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        rb.rotation = 0;

        //Not if the game is within the shop
        if (UIManager.Instance.currentPageIndex != 0)
        {
            // On page index 0 the flag stays false, so taps still jump while gravity is off.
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

        // Each += adds another handler, so UnregisterToEvents must run before a second
        // RegisterToEvents or each wall hit runs OnPlayerHitWall twice.
        EventManager.Instance.onPlayerHitWall += OnPlayerHitWall;
        Debug.Log("OnPlayerHit REGISTER");
    }

    public override void UnregisterToEvents()
    {
        //Detect when the player has lost the game
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;

        EventManager.Instance.onPlayerHitWall -= OnPlayerHitWall;
        Debug.Log("OnPlayerHit DEREGISTER");
    }
}
