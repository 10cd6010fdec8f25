using System;
using UnityEngine;

/// <summary>
/// Shows up according to conditions.
/// </summary>
public class GOTryLevelsLabel : GameOverLabel
{
    /// <summary>
    /// Displays every this many lost games.
    /// </summary>
    public int NumberOfPlaysToDisplay = 11;
    public int completeLevelsToHide = 10;

    /// <summary>
    /// OnOpened from the base class
    /// Checks if the conditions are satisfied.
    /// </summary>
    /// <returns>returns a boolean(true/false) if needs to display or not</returns>
    public override bool IsAvailable()
    {
        /* Conditions:
         * Finished levels < completeLevelsToHide
         * AND
           Current playedGames % GamesToDisplay == 0
         * AND
         *   Game mode (currentLevel.isMode) or main endless level
         */
        return GameManager.Instance.PlaysLost % NumberOfPlaysToDisplay == 0 &&
            GameManager.Instance.userData.levelFinished.Count < completeLevelsToHide &&
            (GameManager.Instance.currentLevel.isMode ||
            GameManager.Instance.currentLevel.level == GameManager.Instance.MainEndlessLevel.level);
    }

    /// <summary>
    /// Method called on button
    /// </summary>
    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        base.OnButton();
        UIManager.Instance.ChangePage((int)UIManager.Pages.LevelSelector);
    }
}
