using UnityEngine;

/// <summary>
/// Solid wall at a side of the view (a child of the camera, so it follows it up). The hit is sent as
/// the ball leaves the wall, so that its movement then is the one away from it.
/// </summary>
public class SideWall : MonoBehaviour
{
    void OnCollisionExit2D(Collision2D _collision)
    {
        if (_collision.gameObject.tag == "ball")
        {
            EventManager.Instance.SendOnPlayerHitWall();
        }
    }
}
