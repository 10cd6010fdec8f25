using UnityEngine;

/// <summary>
/// Opens Wheel page on button
/// Shows only if it did not won all the characters.
/// </summary>
public class GOWinAPrizeLabel : GameOverLabel
{
    public WinAPrizePage winAPrizePage;

    /// <summary>
    /// Custom initializing.
    /// </summary>
    public override void Init()
    {
        if (!init)
        {
            winAPrizePage.onWinAPrize += OnwinAPrize;
            init = true;
        }
    }

    /// <summary>
    /// Opens only if enough to spin and if player did not already won all the characters.
    /// </summary>
    public override bool IsAvailable()
    {
        // Needs enough coins to pay for a character and at least one locked character.
        return GameManager.Instance.TotalCoins >= 
            GameManager.Instance.CoinsToBuyCharacter &&
            GameManager.Instance.playerManager.GetLockedCharacters().Count > 0;
    }


    public override void OnButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        base.OnButton();
        UIManager.Instance.ChangePage((int)UIManager.Pages.WinAPrizePage);
    }

    private void OnwinAPrize()
    {
        // After a spin, the label hides itself when another one can't be afforded or nothing is
        // left to win.
        if (!IsAvailable())
        {
            gameObject.SetActive(false);
        }
    }
}
