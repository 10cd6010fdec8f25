/*
 * Moves the body along y at moveSpeed and turns it every physics step in one of two directions
 * chosen by a single touch. A touch begin sets isHolding, a touch end or cancel clears it, and
 * FixedUpdate reads that flag to turn clockwise at holdSpinSpeed or anticlockwise at
 * releaseSpinSpeed. Death and level-finish events, hooked in RegisterToEvents, zero the velocity,
 * and ActivatePlayer sets it again.
 */
using UnityEngine;

public class SpinAround : BasePlayer
{
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private float holdSpinSpeed;
    [SerializeField]
    private float releaseSpinSpeed;
    private bool isHolding;

    private void Start()
    {
        isHolding = false;
        // The Vector3 is converted to the 2D velocity, dropping z, so only the y speed moveSpeed
        // is set.
        rb.velocity = new Vector3(0, moveSpeed);
    }

    public override void DeactivatePlayer()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // Once the player is dead input is ignored, so isHolding keeps its last value and
        // FixedUpdate goes on turning the same way.
        if (PlayerManager.isPlayerDead)
        {
            return;
        }

        CheckInputMobile();
    }

    private void FixedUpdate()
    {
        if (isHolding)
        {
            // Holding turns clockwise at holdSpinSpeed; not holding turns anticlockwise at
            // releaseSpinSpeed.
            ClockRotate();
        }
        else
        {
            AntiClockRotate();
        }
    }

    private void CheckInputMobile()
    {
        // Only exactly one touch is read; with two or more fingers down, neither a begin nor an
        // end changes isHolding.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                OnHold();
            }

            else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                OnRelease();
            }
        }
    }

    private void ClockRotate()
    {
        // Subtracting degrees turns clockwise; with holdSpinSpeed 180 and a fixed step of 0.02 s
        // the body turns 3.6 degrees per step, 180 per second.
        rb.MoveRotation(rb.rotation - holdSpinSpeed * Time.fixedDeltaTime);
    }

    private void AntiClockRotate()
    {
        rb.MoveRotation(rb.rotation + releaseSpinSpeed * Time.fixedDeltaTime);
    }

    private void CheckInputPC()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnHold();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnRelease();
        }
    }

    void OnHold()
    {
        if (!isHolding)
        {
            isHolding = true;
        }
    }

    void OnRelease()
    {
        if (isHolding)
        {
            isHolding = false;
        }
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

    public override void EnterIdleState()
    {
    }

    public override void ExitIdleState()
    {
    }

    public override void ActivatePlayer()
    {
        gameObject.SetActive(true);
        // Restores the y speed that death and finish set to zero.
        rb.velocity = new Vector3(0, moveSpeed);

        visual.ActivateVisualPlayer();
    }

    public void OnPlayerDeath()
    {
        //Turn the player visual into an animation ready state
        visual.PlayDeathAnimation();

        rb.velocity = Vector2.zero;
    }

    void OnFinishLevel()
    {
        rb.velocity = Vector2.zero;
    }
}
