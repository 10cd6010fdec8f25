using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 10 to 12: the win page, every label of the game over and win pages, the gift page and the
/// win-a-prize page.
/// </summary>
public class LabelTests : GameTest
{
    static GameOverPage GameOver { get { return Find<GameOverPage>(); } }

    static T Label<T>(string _page = "GameOverPage") where T : GameOverLabel
    {
        return Find<AbstractMenuPage>(_page).GetComponentsInChildren<T>(true)[0];
    }

    static bool Shown(GameOverLabel _label)
    {
        return _label.gameObject.activeSelf;
    }

    /// <summary>
    /// A main endless game lost at once: no basket, no continue.
    /// </summary>
    static void LoseAGame()
    {
        if (Page == 6)
        {
            Click("GameOverPage.OnRestartButton");
        }
        else
        {
            Click("MainPage.OnStartGame");
        }
        WaitForDeath();
        Host.Wait(1.1f);
        Assert.Equal(6, Page);
    }

    static void WinLevelOne()
    {
        Click("MainPage.OnLevelSelectorPage");
        Click("LevelSelectorStandard@level1.OnPlay");
        Assert.Equal(3, PlayPasses(3));
        Host.Frame();
        Assert.Equal(5, Page);
    }

    [Fact]
    public void TheWinPageShowsOneLabelCountsTheCoinsUpAndLeads()
    {
        LaunchToMainMenu();
        Label<GOInviteFriendsWinLabel>("WinPage").NumberOfPlayerToDisplay = 1;
        Label<GOTryLevelsWinLabel>("WinPage").NumberOfPlaysToDisplay = 1;
        WinLevelOne();
        // Both are available; the one of higher priority (lower number) alone is shown.
        Assert.True(Shown(Label<GOInviteFriendsWinLabel>("WinPage")));
        Assert.False(Shown(Label<GOTryLevelsWinLabel>("WinPage")));
        Text coins = Field<Text>(Find<WinPage>(), "uiCoins");
        Host.Frame();
        Assert.Equal("0", coins.text);
        Host.Wait(1.1f);
        Assert.Equal(Game.TotalCoins.ToString(), coins.text);

        Click("GOInviteFriendsWinLabel.OnButton");
        Assert.True(Find<InvitePopup>().transform.GetChild(0).gameObject.activeSelf);
        Click("WinPage.OnStoreButton");
        Assert.Equal(8, Page);
        UIManager.Instance.ChangePage(5);
        Click("WinPage.OnHomeButton");
        Assert.Equal(0, Page);
    }

    [Fact]
    public void LabelsFillTheSlotsByPriorityAndPriorityZeroHidesTheRest()
    {
        LaunchToMainMenu();
        Label<GOInviteFrindsLabel>().NumberOfPlayerToDisplay = 1;
        Label<GOTryLevelsLabel>().NumberOfPlaysToDisplay = 1;
        LoseAGame();
        // Free gift (priority 1) and invite (2) fill the two slots; try levels (2) waits.
        Assert.True(Shown(Label<GOFreeGiftLabel>()));
        Assert.True(Shown(Label<GOInviteFrindsLabel>()));
        Assert.False(Shown(Label<GOTryLevelsLabel>()));
        Assert.Equal(2, GameOver.currentLabelNumber);

        // Opening the gift frees a slot for the next label.
        Click("GOFreeGiftLabel.OnButton");
        Assert.Equal(10, Page);
        Click("GiftPage.OnOpenGift");
        Assert.True(Shown(Label<GOTryLevelsLabel>()));

        Click("GiftPage.OnBackButton");
        Assert.Equal(6, Page);
        Label<GOSkipLevelLabel>().gamesToDisplay = 0;
        Click("GameOverPage.OnHomeButton");
        LoseAGame();
        Assert.True(Shown(Label<GOSkipLevelLabel>()));
        Assert.Equal(1, GameOver.currentLabelNumber);
    }

    [Fact]
    public void TheGiftPageGivesCoinsSetsTheNextGiftAndDoublesWithAVideo()
    {
        LaunchToMainMenu();
        LoseAGame();
        Assert.True(Shown(Label<GOFreeGiftLabel>()));
        Click("GOFreeGiftLabel.OnButton");
        Click("GiftPage.OnOpenGift");
        Assert.Equal(125, Game.TotalCoins);
        Assert.True(Save.FirstGiftOpened);
        Assert.True(Save.OpenGiftTimer > System.DateTime.Now.AddHours(5));
        Assert.False(Label<GOFreeGiftLabel>().IsAvailable());

        GODoubleGiftLabel doubleGift = Label<GODoubleGiftLabel>("GiftPage");
        Assert.True(Shown(doubleGift));
        Click("GODoubleGiftLabel.OnButton");
        Assert.Equal(250, Game.TotalCoins);
        Assert.Equal("2x125", Field<Text>(Label<GOEarnedLabel>("GiftPage"), "uiScore").text);
        Assert.True(Label<GOEarnedLabel>("GiftPage").gameObject.activeInHierarchy);
        Assert.False(Shown(doubleGift));

        // The next gift gives GiftCoins.
        Save.OpenGiftTimer = System.DateTime.Now.AddSeconds(-1);
        Click("GiftPage.OnBackButton");
        Click("GameOverPage.OnHomeButton");
        LoseAGame();
        Click("GOFreeGiftLabel.OnButton");
        Click("GiftPage.OnOpenGift");
        Assert.Equal(275, Game.TotalCoins);
    }

    [Fact]
    public void TheGiftTimerCountsDownThenTurnsIntoTheFreeGift()
    {
        LaunchToMainMenu();
        Label<GOGiftTimerLabel>().deathsToDisplay = 1;
        Save.OpenGiftTimer = System.DateTime.Now.AddSeconds(2);
        LoseAGame();
        GOGiftTimerLabel timer = Label<GOGiftTimerLabel>();
        Assert.True(Shown(timer));
        Assert.Matches("^00:00:0[01]$", Field<Text>(timer, "counterText").text);
        System.Threading.Thread.Sleep(2100);
        Host.Frame();
        Assert.False(Shown(timer));
        Assert.True(Shown(Label<GOFreeGiftLabel>()));
        Assert.Contains(Label<GOFreeGiftLabel>().gameObject, GameOver.activeLabels);
    }

    [Fact]
    public void FreeStarsAppearAfterTheFirstGamesAndPayForAVideo()
    {
        LaunchToMainMenu();
        Save.OpenGiftTimer = System.DateTime.Now.AddHours(1);
        GOFreeStarsLabel stars = Label<GOFreeStarsLabel>();
        for (int game = 0; game < 4 && !Shown(stars); game++)
        {
            LoseAGame();
        }
        Assert.True(Shown(stars));
        Click("GOFreeStarsLabel.OnButton");
        Assert.Equal(stars.WinStars, Game.TotalCoins);
        Assert.False(Shown(stars));
        Assert.True(Shown(Label<GOEarnedLabel>()));
        Assert.Equal((Game.CoinsToBuyCharacter - stars.WinStars).ToString(), Field<Text>(Label<GOUntilNextLabel>(), "uiScore").text);
    }

    [Fact]
    public void SkipLevelUnlocksTheNextLevelAfterAVideo()
    {
        LaunchToMainMenu();
        Click("MainPage.OnLevelSelectorPage");
        for (int game = 0; game < 3; game++)
        {
            Click("LevelSelectorStandard@level1.OnPlay");
            WaitForDeath();
            Host.Wait(1.1f);
            if (game < 2)
            {
                Click("GameOverPage.OnHomeButton");
                Click("MainPage.OnLevelSelectorPage");
            }
        }
        Assert.True(Shown(Label<GOSkipLevelLabel>()));
        Click("GOSkipLevelLabel.OnButton");
        Assert.Equal(2, Page);
        Assert.Equal(2, Save.CurrentUnlockedLevel);
    }

    [Fact]
    public void EachOtherLabelDoesWhatItsButtonSays()
    {
        LaunchToMainMenu();
        Save.OpenGiftTimer = System.DateTime.Now.AddHours(1);
        Scene.Set(GameOver, "labelSlots", 9);
        Label<GORateUsLabel>().NumberOfPlayerToDisplay = 1;
        Label<GORateUsLabel>().secondsToWaitInBackground = 0;
        LoseAGame();
        Click("GORateUsLabel.OnButton");
        Assert.True(Printed("[url] market://details?id=com.norsatra.balls"));
        Host.Run("pause");
        Host.Run("resume");
        Assert.True(Save.Rated);
        Assert.False(Shown(Label<GORateUsLabel>()));

        Label<GOInviteFrindsLabel>().NumberOfPlayerToDisplay = 1;
        LoseAGame();
        Click("GOInviteFrindsLabel.OnButton");
        Assert.True(Find<InvitePopup>().transform.GetChild(0).gameObject.activeSelf);
        Click("InvitePopup.OnCancelBtn");

        Label<GOInviteFrindsLabel>().NumberOfPlayerToDisplay = 99;
        Label<GOTryLevelsLabel>().NumberOfPlaysToDisplay = 1;
        Label<GOTryModesLabel>().NumberOfPlayerToDisplay = 1;
        LoseAGame();
        Click("GOTryLevelsLabel.OnButton");
        Assert.Equal(2, Page);
        Click("MainPage.OnStartGame");
        WaitForDeath();
        Host.Wait(1.1f);
        Click("GOTryModesLabel.OnButton");
        Assert.Equal(3, Page);
        Assert.Equal(1, Save.GameModeTaps);

        Click("SimplePage@GameModesPage.OnHomeButton");
        Label<GOTryLevelsLabel>().NumberOfPlaysToDisplay = 99;
        Label<GOTryModesLabel>().NumberOfPlayerToDisplay = 99;
        GOTryOurNewGame newGame = Label<GOTryOurNewGame>();
        newGame.totalLogins = 1;
        newGame.totalGames = 0;
        newGame.gamesToDisplay = 1;
        LoseAGame();
        Click("GOTryOurNewGame.OnButton");
        Assert.True(Printed("[url] " + newGame.googleLink));
    }

    [Fact]
    public void BuyCharacterAnswersUnpaidAndACompletedPurchasePlaysWithTheCharacter()
    {
        LaunchToMainMenu();
        Save.OpenGiftTimer = System.DateTime.Now.AddHours(1);
        GOBuyCharacterLabel buy = Label<GOBuyCharacterLabel>();
        buy.minLoginsToDisplay = 1;
        buy.minGamesToDisplayEver = 0;
        Scene.Set(buy, "NumberOfPlaysToDisplay", 1);
        LoseAGame();
        Assert.True(Shown(buy));
        IAPButton iap = Field<IAPButton>(buy, "iapBtn");
        int character = Game.playerManager.GetSkinIdByStoreId(iap.productId);
        Assert.True(character > 0);

        Click("GOBuyCharacterLabel.OnIapBtnPressed");
        Click("IAPButton@Buy.PurchaseProduct");
        Assert.True(Printed("-> unpaid"));
        Assert.DoesNotContain(character, Save.characters);
        Assert.False(Field<Button>(buy, "playBtn").gameObject.activeSelf);

        iap.CompletePurchase();
        Assert.Contains(character, Save.characters);
        Assert.True(Field<Button>(buy, "playBtn").gameObject.activeSelf);
        Click("GOBuyCharacterLabel.OnPlayButton");
        Assert.Equal(1, Page);
        Assert.Equal(character, Game.playerManager.currentSkin);
        Assert.Equal(character, Save.CurrentCharacter);
    }

    [Fact]
    public void WinAPrizeBuysALockedCharacterOfTheCurrentBatch()
    {
        LaunchToMainMenu();
        Game.AddFreeStars(2 * Game.CoinsToBuyCharacter);
        Save.OpenGiftTimer = System.DateTime.Now.AddHours(1);
        LoseAGame();
        Assert.True(Shown(Label<GOWinAPrizeLabel>()));
        Click("GOWinAPrizeLabel.OnButton");
        Assert.Equal(13, Page);
        Click("WinAPrizePage.OnButtonClick");
        Host.Wait(0.5f);
        int first = Save.CurrentCharacter;
        Assert.Contains(first, new[] { 1, 2 });
        Assert.Contains(first, Save.characters);
        Assert.Equal(first, Game.playerManager.currentSkin);
        Assert.Equal(Game.CoinsToBuyCharacter, Game.TotalCoins);
        Assert.Equal(1, Save.CharacterBatch);
        Assert.Equal(Game.playerManager.GetPlayerSkin(first).name, Field<Text>(Find<WinAPrizePage>(), "characterName").text);

        // The next prize comes from the next batch.
        Find<WinAPrizePage>().OpenGift();
        Assert.Contains(Save.CurrentCharacter, new[] { 3, 4 });
        Assert.Equal(0, Game.TotalCoins);
        Click("WinAPrizePage.GoBack");
        Assert.Equal(6, Page);
    }

    [Fact]
    public void PrizeBatchesSkipOwnedCharactersThenAnyLockedOne()
    {
        LaunchToMainMenu();
        WinAPrizePage prize = Find<WinAPrizePage>("WinAPrizePage");
        Save.UnlockCharacter(1);
        Save.UnlockCharacter(2);
        Save.UnlockCharacter(3);
        prize.OpenGift();
        // Batch 0 is all owned, so it is skipped; batch 1 has only 4 left.
        Assert.Equal(4, Save.CurrentCharacter);
        Assert.Equal(2, Save.CharacterBatch);
        prize.OpenGift();
        Assert.Contains(Save.CurrentCharacter, new[] { 5, 6 });
    }
}
