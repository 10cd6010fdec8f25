using UnityEngine;
/// <summary>
/// this one's probably a bit overkill, but was used to dynamicly create environment tiles on the run (not anymore)
/// </summary>
public class InGameEnvironmentBase :MonoBehaviour
{
    /// <summary>
    /// a spriterenderer should always be on the gameobject.
    /// </summary>
    [SerializeField]
    protected SpriteRenderer spriteRenderer;


    /// <summary>
    /// called when the player get defeated, and reset.
    /// </summary>
    /// <param name="_sprite"></param>
    /// <param name="_sortId"></param>
    public virtual void Init(Sprite _sprite,int _sortId = 2)
    {
        // Replaces the sprite and sorting order each time the tile is recycled or reset.
        spriteRenderer.sprite = _sprite;
        spriteRenderer.sortingOrder = _sortId;
    }

}
