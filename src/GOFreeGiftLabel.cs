using UnityEngine;

/// <summary>
/// Will display as a replacement for the gift timer button
/// Conditions:
/// Adddedd by default if the open gift timer had passed
/// </summary>
public class GOFreeGiftLabel : GameOverLabel
{
    public GameOverPage gameOverPage;
    public GiftPage giftPage;

    /// <summary>
    /// Custom initializing.
    /// Also here it is initialized the callback from GiftPage
    /// </summary>
    public override void Init()
    {
        if (!init)
        {
            if (giftPage != null)
            {
                // Subscribed once because of the init guard. Running it again would make the page
                // count down twice for each opened gift.
                giftPage.onOpenGift += OnOpenGift;
                giftPage.onDoubleGift += OnDoubleGift;    
            }

            init = true;
        }
    }

    /// <summary>
    /// Checks if it is available, all the logic is done in the giftPage.
    /// </summary>
    public override bool IsAvailable()
    {
        // Becomes available once the timer is at or before now. At exactly now, the gift timer
        // label is also available.
        return GameManager.Instance.userData.OpenGiftTimer <= UnbiasedTime.Instance.Now();
    }

    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        base.OnButton();
        UIManager.Instance.ChangePage((int)UIManager.Pages.GiftPage);
    }

    private void OnOpenGift()
    {
        gameObject.SetActive(false);

        // Takes this label out of the page count before the remaining labels are shown again.
        gameOverPage.currentLabelNumber--;
        gameOverPage.DisplayRemaining(false);
    }

    private void OnDoubleGift()
    {
        gameOverPage.DisplayRemaining(false);
    }
}
