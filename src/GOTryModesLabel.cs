using UnityEngine;

/// <summary>
/// Handles the conditions and defaults behaviour.
/// </summary>
public class GOTryModesLabel : GameOverLabel
{
    private int nrOfTaps;
    public int NumberOfPlayerToDisplay = 14;
    public int TapsToHide = 2;

    /// <summary>
    /// Needs to be true if
    /// Player comes from story mode &&
    /// He tapped less than nrOfTaps &&
    /// game has playlost % X == 0.
    /// </summary>
    private bool shouldDisplay = true;

    /// <summary>
    /// Custom intialization
    /// </summary>
    public override void Init()
    {
        if (!init)
        {
            nrOfTaps = GameManager.Instance.userData.GameModeTaps;
            // The tap count is saved, so a player who already tapped TapsToHide times never sees
            // this label again.
            shouldDisplay = nrOfTaps < TapsToHide;
            init = true;
        }
    }

    /// <summary>
    /// Condition handler
    /// </summary>
    public override bool IsAvailable()
    {
        return shouldDisplay && GameManager.Instance.PlaysLost % NumberOfPlayerToDisplay == 0 &&
            !GameManager.Instance.currentLevel.isMode && GameManager.Instance.userData.DisplayModeLabel;
    }

    /// <summary>
    /// Overriden method
    /// </summary>
    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        base.OnButton();

        // The saved counter and the local one both go up, so hiding lasts after a restart.
        GameManager.Instance.userData.GameModeTaps++;
        nrOfTaps++;
        if (nrOfTaps >= TapsToHide)
        {
            shouldDisplay = false;
        }

        UIManager.Instance.ChangePage((int)UIManager.Pages.GameMode);
    }

    /// <summary>
    /// Reset the logic variables
    /// </summary>
    public override void Reset()
    {
        nrOfTaps = GameManager.Instance.userData.GameModeTaps;
        shouldDisplay = nrOfTaps < TapsToHide;
    }
}
