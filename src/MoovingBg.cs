using UnityEngine;
/// <summary>
/// all these classes are for the moving background
/// </summary>
public class MoovingBg : MonoBehaviour
{
    public Color currentColor;


    void Start()
    {
        // Takes the colour from the first child SpriteRenderer found at Start; a colour set before
        // Start is overwritten.
        currentColor = GetComponentInChildren<SpriteRenderer>().color;
    }
}
