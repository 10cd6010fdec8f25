using UnityEngine;
/// <summary>
/// this is used to make an offset with the background or foreground.
/// </summary>
public class PercentageMovement : InGameEnvironmentBase
{
    /// <summary>
    /// set to value of the background != foreground, so we can easily and fast modify it.
    /// </summary>
    public float percentage;
    public Transform target;
    Vector3 delay, startPosition;

    void LateUpdate()
    {
        // Follows the target by a fraction of its movement since Init: with percentage 0.5, moving
        // the target up 4 moves the tile up 2 from its start.
        transform.position = ((target.position - delay - startPosition) * percentage) + startPosition;
    }

    public override void Init(Sprite _sprite, int _layerId = 2)
    {
        // Always sorts at 2; the layer argument is ignored.
        base.Init(_sprite, 2);
        startPosition = transform.position;
        
        // Stores the target offset at Init so the tile begins exactly at its placed position, with
        // no jump.
        delay = target.position - startPosition;
    }
    
}
