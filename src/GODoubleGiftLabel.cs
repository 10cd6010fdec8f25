using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens after you open a gift, it gives you the option to double your coins won.
/// </summary>
public class GODoubleGiftLabel : GameOverLabel
{
    [SerializeField] private GiftPage giftPage;
    [SerializeField] private GOUntilNextLabel untilNext;
    [SerializeField] private GOEarnedLabel earnedLabel;

    [SerializeField] private Button btnRef;

    private bool firstGiftOpened = true;

    public override void OnButton()
    {
        // If no reward video is ready, nothing plays, but the button is still locked for 4
        // seconds.
        if (GameManager.Instance.adsManager.IsRewardVideoAvailable) {
            GameManager.Instance.adsManager.ShowRewardBasedVideo(OnVideoEnd);
        }

        StartCoroutine("DisableButton");
    }

    public override void Activate()
    {
        base.Activate();
        btnRef.interactable = true;
    }

    public void CheckInternetAndShowAd()
    {
        GameManager.Instance.network.PingService(OnButton);
    }

    /// <summary>
    /// This overload does not override the base Init(). Passing false makes the reward use
    /// FirstGiftCoins instead of GiftCoins.
    /// </summary>
    public void Init(bool _firstGiftOpened)
    {
        firstGiftOpened = _firstGiftOpened;
    }

    /// <summary>
    /// Video callback, on video end ok/false set the variables and update other necessary pages
    /// </summary>
    /// <param name="_success">True if the video was watched.</param>
    private void OnVideoEnd(bool _success)
    {
        if (_success)
        {
            base.OnButton();

            // Target value for the animation. For example, 100 total and 50 gift coins animate
            // from 100 to 150.
            int coins = GameManager.Instance.TotalCoins + GameManager.Instance.GiftCoins;
            if (!firstGiftOpened)
            {
                coins = GameManager.Instance.TotalCoins + GameManager.Instance.FirstGiftCoins;
            }
 
            //update gift page
            giftPage.scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, coins);
            // if it is not first gift add gift coins
            if (!firstGiftOpened)
            {
                GameManager.Instance.AddFreeStars(GameManager.Instance.FirstGiftCoins);
            }
            else
            {
                GameManager.Instance.AddFreeStars(GameManager.Instance.GiftCoins);
            }

            // display the until next label
            int diff = GameManager.Instance.CoinsToBuyCharacter - GameManager.Instance.TotalCoins;
            if (diff > 0)
            {
                untilNext.Activate();
                untilNext.Init(diff);
                untilNext.Animate(true);
            }

            // initialize earned label
            earnedLabel.Init("2x" + (firstGiftOpened ? GameManager.Instance.GiftCoins : GameManager.Instance.FirstGiftCoins));
            if (giftPage.onDoubleGift != null)
            {
                giftPage.onDoubleGift();
            }
        }
    }

    private IEnumerator DisableButton()
    {
        btnRef.interactable = false;
        yield return new WaitForSeconds(4f);
        btnRef.interactable = true;
    }
}
