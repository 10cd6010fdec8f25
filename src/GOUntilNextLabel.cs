using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays the ammount remained until player is able
/// to buy a character.
/// Can be used for display or info.
/// </summary>
public class GOUntilNextLabel : GameOverLabel
{
    [SerializeField] private Text uiScore;
    [HideInInspector]
    public int deathCounter;

    public int deathsToDisplay = 3;

    public override void Activate()
    {
        // Only makes the object visible. The caller sets the value with Init and then plays
        // Animate.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Initializes the label with its values.
    /// </summary>
    public void Init(int _coinsEarned)
    {
        uiScore.text = _coinsEarned.ToString();
    }
}
