using UnityEngine;

/// <summary>
/// Handles conditions and defaults behaviour for Invite Friends label
/// </summary>
public class GOInviteFrindsLabel : GameOverLabel
{
    public int NumberOfPlayerToDisplay = 6;
    public int DontShowAfterBestScoreOver = 10;
    public int DontShowAfterTotalSessionsOver = 15;

    /// <summary>
    /// Checks for conditions
    /// </summary>
    /// <returns>True or false if it should show up</returns>
    public override bool IsAvailable()
    {
        /*
         * Conditions:
         * Shown when PlayLost % 6 = 0
         * Not show for players with best score > 10
         * Not show if total login > 15
        */
        return GameManager.Instance.PlaysLost % NumberOfPlayerToDisplay == 0
            && GameManager.Instance.BestScore < DontShowAfterBestScoreOver
            && GameManager.Instance.userData.TotalLogin < DontShowAfterTotalSessionsOver;
    }

    /// <summary>
    /// Overrided on button.
    /// </summary>
    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.OpenInvitePopup();
    }
}
