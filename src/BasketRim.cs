using UnityEngine;

/// <summary>
/// On each rim collider: tells the basket that the ball touched its rim.
/// </summary>
public class BasketRim : MonoBehaviour
{
    [SerializeField]
    private BasketScript basket;

    void OnCollisionEnter2D(Collision2D _collision)
    {
        if (_collision.gameObject.tag == "ball")
        {
            basket.OnRimTouch(_collision.gameObject);
        }
    }
}
