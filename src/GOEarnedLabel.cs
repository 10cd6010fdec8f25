using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays the ammount won.
/// Can be used for display or info.
/// </summary>
public class GOEarnedLabel : GameOverLabel
{
    [SerializeField] private Text uiScore;

    /// <summary>
    /// Initializes the label with its values.
    /// </summary>
    public void Init(string _coinsEarned)
    {
        // The text is shown exactly as given. Callers format it, for example as "2x50".
        uiScore.text = _coinsEarned;
    }
}
