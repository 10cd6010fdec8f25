using UnityEngine;

/// <summary>
/// Player that flaps straight up on each tap while it drifts sideways, turning at the side walls. A
/// pass is perfect when the ball enters the basket near its middle.
/// </summary>
public class FlappyPlayer : BasePlayer
{
    public float pushForce;
    public float sideSpeed = 1.5f;
    public float ingameGravityScale;

    public float gravityMaxSpeed = 20f;
    /// <summary>
    /// Largest distance from the basket's centre that still counts as the middle.
    /// </summary>
    public float perfectDistance = 0.2f;

    [HideInInspector]
    public bool isPerfect;

    private bool inIdleState;
    private int modifier = 1;

    void Update()
    {
        if (!PlayerManager.isPlayerDead && (Input.touchCount == 1))
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                OnTap();
            }
        }
    }

    void FixedUpdate()
    {
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, gravityMaxSpeed);
    }

    public override void OnTap()
    {
        if (!inIdleState)
        {
            if (rb.constraints == (RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePosition))
            {
                rb.constraints = RigidbodyConstraints2D.FreezePositionX;
            }

            rb.velocity = new Vector2(sideSpeed * modifier, 0);
            rb.AddForce(Vector2.up * pushForce, ForceMode2D.Impulse);

            EventManager.Instance.SendOnPlayerJumpEvent();
        }
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        BasketScript _basket = _other.GetComponent<BasketScript>();
        if (_basket != null)
        {
            isPerfect = Mathf.Abs(transform.position.x - _basket.transform.position.x) <= perfectDistance;
        }
    }

    void OnPlayerHitWall()
    {
        modifier *= -1;
    }

    public void OnPlayerDeath()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        inIdleState = false;
        PlayerManager.isPlayerDead = true;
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
            inIdleState = true;
        }

        gameObject.SetActive(true);

        visual.ActivateVisualPlayer();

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
        EventManager.Instance.onPlayerHitWall += OnPlayerHitWall;
    }

    public override void UnregisterToEvents()
    {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
        EventManager.Instance.onPlayerHitWall -= OnPlayerHitWall;
    }
}
