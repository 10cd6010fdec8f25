/*
 * Shows the prize page where the player gets a random character. Show resets to the first panel,
 * shows the coin cost and total coins, and hides the banner. OnButtonClick hides the win button
 * and starts OpenGiftAnim, which plays the spin animation and particles and then calls OpenGift
 * after openAnimationDelay. OpenGift switches panels and asks GetBatch for the candidate list. It
 * then buys and equips a random candidate, advances the saved batch index, invokes onWinAPrize and
 * refreshes the coins. GoBack and OnContinue route by whether the current level has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinAPrizePage : AbstractMenuPage
{
    [SerializeField] Text coinsToUnlockText;

    [SerializeField] GameObject firstPage;
    [SerializeField] GameObject secondPage;

    [SerializeField] Text headerCoin;

    [SerializeField] Image leftAnimBall;
    [SerializeField] Text characterName;
    [SerializeField] GameObject animGo;
    [SerializeField] Animator anim;
    [SerializeField] Animation openePrizeAnim;
    [SerializeField] ParticleSystem[] giftParticle;

    [SerializeField] GameObject winButton;

    public delegate void OnWinAPrize();
    public OnWinAPrize onWinAPrize;

    [SerializeField] float openAnimationDelay = 0.3f;
    int currentBatch = 0;

    public float animSpeed = 130;

    [SerializeField]
    public CharactersList[] batches;

    /// <summary>
    /// Refers to the user data's characters list, read in OpenGift.
    /// </summary>
    List<int> CharactersUnlocked;
    /// <summary>
    /// Candidates for the current prize, filled by GetBatch.
    /// </summary>
    List<int> currentBatchList;

    int currentIndex;

    public override void Show()
    {
        base.Show();

        winButton.SetActive(true);
        firstPage.SetActive(true);
        secondPage.SetActive(false);
        coinsToUnlockText.text = GameManager.Instance.CoinsToBuyCharacter.ToString();

        UpdateHeader();

        GameManager.Instance.adsManager.HideBanner();
    }

    public void Update()
    {
        if (container.activeInHierarchy)
        {
            
        }
    }

    void ChangeAnimSprite()
    {
        leftAnimBall.sprite = GameManager.Instance.playerManager.GetPlayerSkin(currentIndex).ballSkin;
        characterName.text = GameManager.Instance.playerManager.GetPlayerSkin(currentIndex).name;
    }

    public void OnButtonClick()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        winButton.SetActive(false);
        StartCoroutine(OpenGiftAnim());

    }

    void UpdateHeader()
    {
        headerCoin.text = GameManager.Instance.TotalCoins.ToString();
    }

    public void GoBack()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        // Set by WinPage when a level is won, so finished levels return to the win page and others
        // to the game-over page.
        if (GameManager.Instance.currentLevel.finished)
        {
            UIManager.Instance.ChangePage(MenuPages.WIN);
        }
        else
        {
            UIManager.Instance.ChangePage(MenuPages.GAME_OVER);
        }
    }

    public void OnContinue()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        // A finished level continues through its own OnContinue; an unfinished one restarts and
        // switches to the main game.
        if (GameManager.Instance.currentLevel.finished)
        {
            GameManager.Instance.currentLevel.OnContinue();
        }
        else
        {
            EventManager.Instance.SendOnStartGameEvent(GameManager.Instance.currentLevel, false);
            UIManager.Instance.ChangePage(MenuPages.MAIN_GAME);
        }
    }

    public void OnStorePage()
    {
        UIManager.Instance.ChangePage(MenuPages.CHARACHTERS);
    }

    IEnumerator OpenGiftAnim()
    {
        anim.Play("PrizeSpinAnimation");
        for (int i = 0; i < giftParticle.Length; ++i)
        {
            giftParticle[i].Play();
        }

        yield return new WaitForSeconds(openAnimationDelay);
        OpenGift();
    }

    public void OpenGift()
    {
        firstPage.SetActive(false);
        secondPage.SetActive(true);
        if (openePrizeAnim != null)
        {
            openePrizeAnim.Play();
        }

        // Read from saved user data so prize progress persists between sessions.
        currentBatch = GameManager.Instance.userData.CharacterBatch;
        CharactersUnlocked = GameManager.Instance.userData.characters;

        GetBatch();

        // Integer Random.Range excludes the maximum, so the index falls between 0 and Count-1.
        int index = Random.Range(0, currentBatchList.Count);

        currentIndex = currentBatchList[index];

        GameManager.Instance.BuyCharacter(currentIndex);
        GameManager.Instance.SetPlayerSkin(currentIndex);
        ChangeAnimSprite();
        // Repeats the name assignment already done in ChangeAnimSprite.
        characterName.text = GameManager.Instance.playerManager.GetPlayerSkin(currentIndex).name;

        // Moves the next prize on to the next batch. GetBatch may already have advanced the index
        // past empty batches.
        GameManager.Instance.userData.CharacterBatch++;
        if (onWinAPrize != null)
        {
            onWinAPrize();
        }
        UpdateHeader();
    }

    void GetBatch()
    {
        // Once every batch is used up, any locked character becomes a candidate.
        if (currentBatch >= batches.Length)
        {
            currentBatchList = GameManager.Instance.playerManager.GetLockedCharacters();
            return;
        }

        // Iterates over a copy while removing from the original, so removals do not shift the
        // loop. The removals change the batch list itself for the rest of the session.
        List<int> characters = new List<int>(batches[currentBatch].characters);
        for (int i = 0; i < characters.Count; ++i)
        {
            if(CharactersUnlocked.Contains(characters[i]))
            {
                batches[currentBatch].characters.Remove(characters[i]);
            }
        }

        // Refers to the batch's own list, not a copy.
        currentBatchList = batches[currentBatch].characters;

        // For example, if every character in batch 0 is unlocked, the saved index becomes 1 and
        // batch 1 is tried. This repeats until a batch still has a locked character or the batches
        // run out.
        if (batches[currentBatch].characters.Count <= 0)
        {
            // The pre-increment updates both the saved index and the local one.
            currentBatch = ++GameManager.Instance.userData.CharacterBatch;

            if (currentBatch >= batches.Length)
            {
                currentBatchList = GameManager.Instance.playerManager.GetLockedCharacters();
                return;
            }

            GetBatch();
        }
    }
}
