using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Displays only if a character that is not owned is available,
/// has option to buy it.
/// </summary>
public class GOBuyCharacterLabel : GameOverLabel
{
    [SerializeField] private int NumberOfPlaysToDisplay = 11;
    [SerializeField] private Image characterImage;
    [SerializeField] private IAPButton iapBtn;
    [SerializeField] private Button playBtn;

    /// <summary>
    /// Max timesCounter to display in this session
    /// </summary>
    public int displayPerSession = 2;

    /// <summary>
    /// Min number of sessions to ever display this label
    /// </summary>
    public int minLoginsToDisplay = 10;

    /// <summary>
    /// Number of games to ever display this label
    /// </summary>
    public int minGamesToDisplayEver = 20;

    /// <summary>
    /// Used to track the number of times available in each game.
    /// </summary>
    private int currentSessionCounter = 0;

    /// <summary>
    /// Ids of required characters determined by the UIManager.
    /// </summary>
    public List<int> charactersIds;

    /// <summary>
    /// The id of the displayed character.
    /// </summary>
    private int charId = 0;

    /// <summary>
    /// Custom initialization from the base, called first thing when game over is displayed.
    /// </summary>
    public override void Init()
    {
        // Runs once per instance. Later opens of the game over page don't reset the session
        // counter.
        if (!init)
        {
            //Check for every character needing to make sure it isn't owned.
            CheckCharacters();
            currentSessionCounter = 0;
            init = true;
        }
    }

    /// <summary>
    /// Checks if the label needs to be displayed or not.
    /// </summary>
    /// <returns>Returns bool if this label needs to be displayed (true/false).</returns>
    public override bool IsAvailable()
    {
        /* Conditions:
         * Total User Login > MinLogin
         * Total played games > MinGames
         * Current playedGames % GamesToDisplay == 0
         * currentSessionCount < displayPerSession
         */
        if (GameManager.Instance.PlaysLost % NumberOfPlaysToDisplay == 0 &&
            GameManager.Instance.userData.TotalLogin >= minLoginsToDisplay &&
            GameManager.Instance.userData.TotalGamesPlayed >= minGamesToDisplayEver &&
            currentSessionCounter < displayPerSession)
        {
            //Check for every character needing to make sure it isn't owned.
            CheckCharacters();

            // Owned characters are removed first, so an empty list means there is nothing to sell
            // and the label is hidden.
            return charactersIds.Count > 0;
        }

        //Fail, go to next
        return false;
    }

    /// <summary>
    /// Shows the play button once the displayed character is owned.
    /// </summary>
    public override void OnButton()
    {
        // Does nothing until the shown character is owned. It does not call base, so no analytics
        // event is sent and the label is not hidden.
        if (!GameManager.Instance.userData.characters.Contains(charId))
            return;

        playBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Play with new character
    /// </summary>
    public void OnPlayButton()
    {
        GameManager.Instance.SetPlayerSkin(charId);
        EventManager.Instance.SendOnStartGameEvent(GameManager.Instance.currentLevel, false);

        UIManager.Instance.ChangePage((int)UIManager.Pages.Game);
    }

    /// <summary>
    /// Called when the label gets activated.
    /// </summary>
    public override void Activate()
    {
        // Requires a non-empty list, which IsAvailable makes sure of. Called when the list is
        // empty, Range(0,0) gives 0 and the index throws.
        charId = charactersIds[UnityEngine.Random.Range(0, charactersIds.Count)];
        characterImage.sprite = GameManager.Instance.
            playerManager.GetPlayerSkin(charId).ballSkin;

        iapBtn.productId = GameManager.Instance.playerManager.GetPlayerSkin(charId).storeId;

        // Counts toward displayPerSession. Reset sets it back to 0.
        currentSessionCounter++;
        playBtn.gameObject.SetActive(false);
    }

    public void OnIapBtnPressed()
    {
        GameManager.Instance.audioManager.PlayButtonSound();

        // Subscribes once per press, so several presses before the purchase completes add the
        // handler several times. Each completion removes only one of them.
        EventManager.Instance.onBuyComplete += OnBuyCompleted;
        StartCoroutine("DisableButton");
    }

    public void OnBuyCompleted()
    {
        playBtn.gameObject.SetActive(true);
        EventManager.Instance.onBuyComplete -= OnBuyCompleted;
    }

    public void OnIapButtonSuccess(Product _prod)
    {
        GameManager.Instance.UnlockCharacter(GameManager.Instance.playerManager.GetSkinIdByStoreId(_prod.definition.id));

        playBtn.gameObject.SetActive(true);
    }

    public void OnIapBtnFailed(Product _prod, PurchaseFailureReason _reason)
    {
        Reset();
    }

    /// <summary>
    /// Checks if the needed characters are owned,
    /// the character will be removed if it is owned
    /// </summary>
    private void CheckCharacters()
    {
        // Removing from charactersIds while looping over userData.characters is fine because the
        // loop is over a different list.
        foreach (int c in GameManager.Instance.userData.characters)
        {
            if (charactersIds.Contains(c))
                charactersIds.Remove(c);
        }
    }

    /// <summary>
    /// Resets this label
    /// </summary>
    public override void Reset()
    {
        currentSessionCounter = 0;
        CheckCharacters();
    }

    private IEnumerator DisableButton()
    {
        yield return new WaitForSeconds(4f);
    }
}
