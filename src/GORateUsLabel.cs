using System;
using UnityEngine;

/// <summary>
/// Shown when conditions are satisfied at least 1 time.
/// </summary>
public class GORateUsLabel : GameOverLabel
{
    public int NumberOfPlayerToDisplay = 10;
    public int secondsToWaitInBackground = 4;
    public string iosPage = "itms-apps://itunes.apple.com/app/idYOUR_ID";
    public string androidPage = "market://details?id=com.norsatra.balls";

    private DateTime currentTime;
    private bool clicked;

    /// <summary>
    /// Custom initialization
    /// </summary>
    public override void Init()
    {
        if (!init)
        {
            clicked = false;
            init = true;
        }
    }

    /// <summary>
    /// Checks if it is available, player did not rated the game and is played last time log times
    /// </summary>
    /// <returns>Returns true or false if it needs to display or not.</returns>
    public override bool IsAvailable()
    {
        // Stays on this schedule until Rated is set, which happens only after a click and a long
        // enough time in the background.
        return GameManager.Instance.PlaysLost % NumberOfPlayerToDisplay == 0 &&
            !GameManager.Instance.userData.Rated;
    }

    /// <summary>
    /// Overriden event.
    /// Opens appropriate store page.
    /// </summary>
    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();

        clicked = true;
        // The Android store page is always opened. iosPage is never read.
        Application.OpenURL(androidPage);
    }

    // Called when label gets activated.
    public override void Activate()
    {
        clicked = false;
    }

    /// <summary>
    /// Pause  event when user goes in background
    /// </summary>
    /// <param name="_bg">True when the application goes to background.</param>
    private void OnApplicationPause(bool _bg)
    {
        // Go to background
        if (_bg)
        {
            currentTime = DateTime.Now;
        }
        else
        {
            // On application resume
            if (secondsToWaitInBackground <= (DateTime.Now.Subtract(currentTime)).TotalSeconds && clicked)
            {
                clicked = false;
                GameManager.Instance.userData.Rated = true;
                // Sends analytics and hides the label when the app resumes, not when the button is
                // pressed.
                base.OnButton();
            }
        }
    }
}
