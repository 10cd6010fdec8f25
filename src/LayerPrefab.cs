using UnityEngine;

/// <summary>
/// One layer of a level with its basket.
/// </summary>
public class LayerPrefab : MonoBehaviour
{
    public BasketScript basket;
    [HideInInspector]
    public int index;

    /// <summary>
    /// A basket hides itself once the ball has passed through it.
    /// </summary>
    public bool Passed
    {
        get { return !basket.gameObject.activeSelf; }
    }
}
