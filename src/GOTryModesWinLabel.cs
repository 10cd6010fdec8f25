/*
 * Game-over label that points to the game-mode page and hides itself once the saved tap count
 * reaches TapsToHide; Init and Reset load that count and OnButton raises it.
 */
using UnityEngine;

public class GOTryModesWinLabel : GameOverLabel {

    private int nrOfTaps;

    public int NumberOfPlayerToDisplay = 14;
    public int TapsToHide = 2;

    private bool shouldDisplay = true;

    public override void Init () {


        // The base init flag makes this load run only once; Reset re-reads the count without that
        // guard.
        if (!init) {
            nrOfTaps = GameManager.Instance.userData.GameModeTaps;
            // Example: with TapsToHide at 2, a stored count of 0 or 1 shows the label and a count
            // of 2 hides it.
            shouldDisplay = nrOfTaps < TapsToHide;
            init = true;
        }
    }

    public override bool IsAvailable () {
        
        Debug.Log("TryModes shouldDisplay: " + shouldDisplay);
        Debug.Log("TryModes number of levels win: " + (GameManager.Instance.PlaysWon % NumberOfPlayerToDisplay == 0));
        Debug.Log("TryModes is not mode: " + !GameManager.Instance.currentLevel.isMode);
        Debug.Log("TryModes DisplayModeLabel: " + GameManager.Instance.userData.DisplayModeLabel);

        return shouldDisplay 
            && GameManager.Instance.PlaysWon % NumberOfPlayerToDisplay == 0 
            && !GameManager.Instance.currentLevel.isMode 
            && GameManager.Instance.userData.DisplayModeLabel;
    }

    public override void OnButton () {
        GameManager.Instance.audioManager.PlayButtonSound ();
        base.OnButton ();
        // Both the saved and the local count rise, so the label hides at once in this session and
        // stays hidden after a reload.
        GameManager.Instance.userData.GameModeTaps++;
        nrOfTaps++;
        if (nrOfTaps >= TapsToHide) {
            shouldDisplay = false;
        }
        UIManager.Instance.ChangePage ((int)UIManager.Pages.GameMode);
    }

    public override void Reset () {
        nrOfTaps = GameManager.Instance.userData.GameModeTaps;
        shouldDisplay = nrOfTaps < TapsToHide;
    }
}
