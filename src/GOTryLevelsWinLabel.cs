/*
 * Game-over label that appears when the won-play count is a multiple of NumberOfPlaysToDisplay
 * (for example 22 with 11), fewer than completeLevelsToHide levels are finished, and the current
 * level is a mode or the main endless level; tapping it opens the level selector.
 */
using UnityEngine;

public class GOTryLevelsWinLabel : GameOverLabel {

    public int NumberOfPlaysToDisplay = 11;
    public int completeLevelsToHide = 10;

    public override bool IsAvailable () {
        return GameManager.Instance.PlaysWon % NumberOfPlaysToDisplay == 0 
            && GameManager.Instance.userData.levelFinished.Count < completeLevelsToHide
            && (GameManager.Instance.currentLevel.isMode || GameManager.Instance.currentLevel.level == GameManager.Instance.MainEndlessLevel.level);
    }

    public override void OnButton () {
        GameManager.Instance.audioManager.PlayButtonSound ();
        base.OnButton ();
        UIManager.Instance.ChangePage ((int)UIManager.Pages.LevelSelector);
    }
}
