using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles timer logic and deactivates when reached 0.
/// </summary>
public class GOGiftTimerLabel : GameOverLabel
{
    [SerializeField] private Text counterText;
    [SerializeField] private GOFreeGiftLabel freeGift;
    [SerializeField] private GameOverPage GameOverPage;

    private TimeSpan remainingTime;
    
    public int deathsToDisplay = 3;

    /// <summary>
    /// Checks if it needs to display or not.
    /// </summary>
    public override bool IsAvailable()
    {
        /*
         * Conditions:
         * User total plays % deaths
         * Not first timer gift
         * Coin timer should be running
         */
        return GameManager.Instance.PlaysLost % deathsToDisplay == 0 &&
            GameManager.Instance.userData.OpenGiftTimer >= UnbiasedTime.Instance.Now();
    }

    // Each frame get the difference between to see if passed
    private void Update()
    {
        // Negative once the timer has passed, and that switches to the free gift.
        remainingTime = GameManager.Instance.userData.OpenGiftTimer - UnbiasedTime.Instance.Now();

        if (remainingTime.TotalSeconds >= 0)
        {
            // Only the Hours part is shown, so 1 day 2 h 3 m 4 s displays as 02:03:04.
            counterText.text = String.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes,
                remainingTime.Seconds);
        }
        else
        {
            ActivateFreeGift();
        }
    }

    // Called when it passes 00:00:00
    private void ActivateFreeGift()
    {
        // Swaps in the free gift label and adds it to the page's active list. Update stops because
        // this object is now inactive.
        freeGift.gameObject.SetActive(true);
        freeGift.Activate();
        freeGift.Animate(true);
        gameObject.SetActive(false);
        this.GameOverPage.activeLabels.Add(freeGift.gameObject);
    }
}
