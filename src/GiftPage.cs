/*
 * Show resets the page to a closed gift with its coin total. OnOpenGift picks the amount, animates
 * and adds the coins, records the first opening, and schedules the next gift hoursToNextGift ahead
 * of UnbiasedTime. It then swaps to the opened gift, offers the double gift label and raises
 * onOpenGift.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Free gift: FirstGiftCoins the first time, GiftCoins after, then the next gift time is set and the
/// double gift label is offered.
/// </summary>
public class GiftPage : AbstractMenuPage
{
    public delegate void OnGift();
    public OnGift onOpenGift;
    public OnGift onDoubleGift;

    public ScoreAnimation scoreAnim;

    [SerializeField] Text uiCoins;
    [SerializeField] GameObject closedGift;
    [SerializeField] GameObject openedGift;
    [SerializeField] GODoubleGiftLabel doubleGiftLabel;
    [SerializeField] int hoursToNextGift = 6;

    public override void Show()
    {
        base.Show();
        closedGift.SetActive(true);
        openedGift.SetActive(false);
        doubleGiftLabel.gameObject.SetActive(false);
        uiCoins.text = GameManager.Instance.TotalCoins.ToString();
    }

    public void OnOpenGift()
    {
        GameManager.Instance.audioManager.PlayButtonSound();

        // This is read before it is set to true below. On the very first opening it is false, so
        // FirstGiftCoins is chosen and the double gift label is initialised with false.
        bool _firstGiftOpened = GameManager.Instance.userData.FirstGiftOpened;
        int _coins = _firstGiftOpened ? GameManager.Instance.GiftCoins : GameManager.Instance.FirstGiftCoins;
        // Both ends are taken before AddFreeStars. For example, with 100 coins and a 25-coin gift,
        // the counter runs from 100 to 125.
        scoreAnim.IncreaseScore(GameManager.Instance.TotalCoins, GameManager.Instance.TotalCoins + _coins);
        GameManager.Instance.AddFreeStars(_coins);
        GameManager.Instance.userData.FirstGiftOpened = true;
        GameManager.Instance.userData.OpenGiftTimer = UnbiasedTime.Instance.Now().AddHours(hoursToNextGift);

        closedGift.SetActive(false);
        openedGift.SetActive(true);
        doubleGiftLabel.Init(_firstGiftOpened);
        doubleGiftLabel.gameObject.SetActive(true);
        doubleGiftLabel.Activate();
        doubleGiftLabel.Animate(true);

        if (onOpenGift != null)
        {
            onOpenGift();
        }
    }

    public void OnBackButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.BackPage();
    }
}
