using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the stars a mode has and the endless score that gives the next one.
/// </summary>
public class NextStarPopup : MenuPopup
{
    [SerializeField] UIStar[] stars;
    [SerializeField] Text uiScore;
    [SerializeField] Text uiNextStar;

    /// <summary>
    /// int.MaxValue as the next score means every star is won.
    /// </summary>
    public void OpenPopup(int _stars, int _score, int _nextStarScore)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < _stars)
            {
                stars[i].ActivateStar();
            }
            else
            {
                stars[i].DeactivateStar();
            }
        }
        uiScore.text = _score.ToString();
        uiNextStar.text = _nextStarScore == int.MaxValue ? string.Empty : _nextStarScore.ToString();
        Open();
    }
}
