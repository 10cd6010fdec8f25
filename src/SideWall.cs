using UnityEngine;

/// <summary>
/// Solid wall at a side of the view (a child of the camera, so it follows it up).
/// </summary>
public class SideWall : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D _collision)
    {
        if (_collision.gameObject.tag == "ball")
        {
            EventManager.Instance.SendOnPlayerHitWall();
        }
    }
}
