/*
 * Drives a tap-controlled physics player. The start of each single-finger touch stops the body,
 * gives it an upward impulse and toggles spinning, while FixedUpdate applies the spin and caps
 * speed. State is shared through the static PlayerManager.isPlayerDead flag: death and level
 * finish set it, which stops input, and ActivatePlayer clears it. RegisterToEvents must run before
 * death and finish events reach this object, and UnregisterToEvents removes both handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boomerang : BasePlayer
{
    public float pushForce;
    public float rotateSpeed;
    public float ingameGravityScale;
    public bool isSpinning;

    float currentRotSpeed;

    void Update()
    {
        if (!PlayerManager.isPlayerDead)
        {
            // Only exactly one touch counts, so a tap made while another finger is down is
            // ignored.
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    OnTap();
                }
            }
        }
    }
    void FixedUpdate()
    {
        // Caps speed at 20 in any direction; for example, a velocity of (0, 30) becomes (0, 20).
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, 20);
        rb.MoveRotation(rb.rotation + currentRotSpeed * Time.fixedDeltaTime);
    }

    public override void OnTap()
    {
        //Rotate on each tap

        if (isSpinning)
        {
            currentRotSpeed = 0;
            isSpinning = false;
        }
        else
        {
            currentRotSpeed = rotateSpeed;
            isSpinning = true;
        }

        //Player will tap on screen and get pushed up
        rb.velocity = Vector2.zero;
        // Velocity is zeroed before the impulse, so every tap gives the same jump whatever the
        // fall speed was.
        rb.AddForce(Vector2.up * pushForce, ForceMode2D.Impulse);
        EventManager.Instance.SendOnPlayerJumpEvent();
    }

    public void OnPlayerDeath()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        currentRotSpeed = 0;
        isSpinning = true;
        PlayerManager.isPlayerDead = true;
        visual.PlayDeathAnimation();

    }

    private void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        PlayerManager.isPlayerDead = true;
        currentRotSpeed = 0;
        isSpinning = true;
    }

    public override void EnterIdleState()
    {
    }

    public override void ExitIdleState()
    {
    }

    public override void ActivatePlayer()
    {
        rb.gravityScale = ingameGravityScale;
        PlayerManager.isPlayerDead = false;
        // Starts spinning at full speed, so the first tap stops the spin.
        isSpinning = true;
        currentRotSpeed = rotateSpeed;
        rb.rotation = 0;
        gameObject.SetActive(true);
        visual.ActivateVisualPlayer();
    }

    public override void DeactivatePlayer()
    {
        isSpinning = true;
        gameObject.SetActive(false);
    }

    public override void RegisterToEvents()
    {
        EventManager.Instance.onPlayerDeath += OnPlayerDeath;
        EventManager.Instance.onFinishLevel += OnFinishLevel;
    }
    public override void UnregisterToEvents()
    {
        EventManager.Instance.onPlayerDeath -= OnPlayerDeath;
        EventManager.Instance.onFinishLevel -= OnFinishLevel;
    }
}
