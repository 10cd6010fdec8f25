using UnityEngine;

/// <summary>
/// Player of the Default modes and of ThreePointLimit: each tap jumps to the other side. In
/// ThreePointLimit a pass stops scoring until the ball touches a side wall.
/// </summary>
public class DefaultPlayer : BasePlayer
{
    public float pushForce;
    public float ingameGravityScale;

    public float gravityMaxSpeed = 20f;
    public float degree = 45f;

    public bool normalTap = true;
    public float angularMaxSpeed = 10f;

    protected bool inIdleState;

    private Vector2 lastPosition;
    protected int modifier = 1;

    public bool canScore = true;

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
        if (!inIdleState)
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
                modifier = (lastPosition.x > transform.position.x) ? 1 : -1;
            }
            else
            {
                modifier *= -1;
            }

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

    void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        PlayerManager.isPlayerDead = true;
    }

    void OnThreePointLimit(bool _canScore)
    {
        canScore = _canScore;
    }

    /// <summary>
    /// In ThreePointLimit a side wall lets the next pass score again.
    /// </summary>
    protected virtual void OnPlayerHitWall()
    {
        if (GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
        {
            EventManager.Instance.SendOnThreePointLimit(true);
        }
    }

    public override void ActivatePlayer()
    {
        //Freexe frame is the game is the tutorial one
        if (GameManager.Instance != null && !GameManager.Instance.userData.PlayedTutorial)
        {
            rb.constraints = (RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePosition);
        }
        else
        {
            // Once the tutorial is played, the freeze its first tap left is lifted.
            rb.constraints = RigidbodyConstraints2D.None;
        }

        inIdleState = false;
        canScore = true;
        // Every run starts with a jump to the left.
        modifier = 1;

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
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;
        EventManager.Instance.onThreePointLimit += OnThreePointLimit;
        EventManager.Instance.onPlayerHitWall += OnPlayerHitWall;
    }

    public override void UnregisterToEvents()
    {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
        EventManager.Instance.onThreePointLimit -= OnThreePointLimit;
        EventManager.Instance.onPlayerHitWall -= OnPlayerHitWall;
    }
}
