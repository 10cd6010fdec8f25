using UnityEngine;

/// <summary>
/// Player that flaps straight up on each tap while it drifts sideways, turning at the side walls. A
/// pass is perfect when the ball enters the basket near its middle.
/// </summary>
public class FlappyPlayer : DefaultPlayer
{
    public float sideSpeed = 1.5f;
    /// <summary>
    /// Largest distance from the basket's centre that still counts as the middle.
    /// </summary>
    public float perfectDistance = 0.2f;

    [HideInInspector]
    public bool isPerfect;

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

    protected override void OnPlayerHitWall()
    {
        modifier *= -1;
    }
}
