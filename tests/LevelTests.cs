/*
 * Exercises the level selector through the shared GameTest helpers, which launch the game, click
 * handlers by name, play basket passes and relaunch to reread the save. Each test reaches the
 * selector from the main menu, plays or unlocks levels, then checks button state, saved progress
 * and, after a relaunch, that the progress was kept. Save fields are written between a first
 * launch and a relaunch so a test can start from a later level without winning the earlier ones.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Jobs 5 to 7: the level selector, playing and finishing levels, the unlock chain, the rate popup,
/// extreme levels and the unlock-all purchase.
/// </summary>
public class LevelTests : GameTest
{
    static LevelSelectorBase Button(string _name)
    {
        // The true argument includes inactive children, so buttons on hidden objects are found
        // too; Array.Find returns null when no button has the name.
        return System.Array.Find(UIManager.Instance.levelSelector.GetComponentsInChildren<LevelSelectorBase>(true), b => b.name == _name);
    }

    void OpenSelector()
    {
        // Page 2 is the page the selector button leads to, and later clicks on selector buttons
        // assume it is open.
        LaunchToMainMenu();
        Click("MainPage.OnLevelSelectorPage");
        Assert.Equal(2, Page);
    }

    /// <summary>
    /// Plays a level through its three baskets: the button's own tap, then one after each pass.
    /// </summary>
    void PlayLevel(string _button)
    {
        Click(_button + ".OnPlay");
        Assert.Equal(1, Page);
        // Three passes clear the level's three baskets; the extra frame lets the finish reach the
        // win page before callers check for page 5.
        Assert.Equal(3, PlayPasses(3));
        Host.Frame();
    }

    [Fact]
    public void FinishingALevelMarksItDoneAndUnlocksTheNext()
    {
        OpenSelector();
        Assert.False(Button("level1").locked);
        Assert.True(Button("level2").locked);
        // level2 is the next one to unlock, so only it shows the unlockable image; level3, further
        // on, shows just the lock.
        Assert.True(Field<GameObject>(Button("level2"), "uiUnlockableImage").activeSelf);
        Assert.False(Field<GameObject>(Button("level3"), "uiUnlockableImage").activeSelf);
        Assert.True(Field<GameObject>(Button("level3"), "uiLockImage").activeInHierarchy);
        Assert.False(Field<GameObject>(Button("level1"), "uiLockImage").activeInHierarchy);
        // With no level finished the completion text starts at 0%.
        Assert.Equal("0%", Field<UnityEngine.UI.Text>(Find<LevelSelectorPage>(), "percentageText").text);

        PlayLevel("LevelSelectorStandard@level1");
        Assert.Equal(5, Page);
        Assert.True(Game.currentLevel.finished);
        // Finishing moves the coins collected in the level into the total.
        Assert.Equal(Game.LevelCollectCoins, Game.TotalCoins);
        Assert.True(Button("level1").done);
        Assert.False(Button("level2").locked);
        Assert.True(Field<GameObject>(Button("level3"), "uiUnlockableImage").activeSelf);

        Click("WinPage.OnRefreshButton");
        Assert.Equal(2, Page);
        Assert.False(Field<GameObject>(Button("level2"), "uiUnlockableImage").activeInHierarchy);
        // One finished level moves the completion text from 0% to 9%.
        Assert.Equal("9%", Field<UnityEngine.UI.Text>(Find<LevelSelectorPage>(), "percentageText").text);

        // The relaunch rereads the save, so these asserts check what the win stored rather than
        // what the last session held in memory.
        Relaunch();
        Assert.Equal(new[] { 1 }, Save.levelFinished);
        Assert.Equal(2, Save.CurrentUnlockedLevel);
        // A returning player's loading wait ends within five seconds, after which the main menu
        // accepts clicks.
        Host.Wait(5);
        Click("MainPage.OnLevelSelectorPage");
        Assert.True(Button("level1").done);
        Assert.False(Button("level2").locked);
    }

    [Fact]
    public void ContinuingAfterTheLastLevelGoesToAllLevelsDone()
    {
        LaunchToMainMenu();
        // Writing the saved unlocked level before a relaunch makes level 8 playable without
        // winning levels 1 to 7.
        Save.CurrentUnlockedLevel = 8;
        Relaunch();
        Host.Wait(5);
        Click("MainPage.OnLevelSelectorPage");
        PlayLevel("LevelSelectorStandard@level8");
        Assert.Equal(5, Page);
        Click("WinPage.OnRefreshButton");
        // After the last level, continue leads to page 11 instead of back to the selector on page
        // 2.
        Assert.Equal(11, Page);
    }

    [Fact]
    public void LosingALevelOffersOneContinueAfterEnoughBasketsThenGameOver()
    {
        OpenSelector();
        Click("LevelSelectorStandard@level1.OnPlay");
        Assert.Equal(1, PlayPasses(1));
        WaitForDeath();
        // The 1.1 second wait lets the death reach the choice between the continue popup and the
        // game over page before either is checked.
        Host.Wait(1.1f);
        // One basket is under the level's threshold of two.
        Assert.False(UIManager.Instance.IsContinuePopupAvtive);
        Assert.Equal(6, Page);
        Assert.False(Game.currentLevel.finished);
        // The lost run still adds its coins to the total: 2 from the one basket.
        Assert.Equal(2, Game.TotalCoins);

        Click("GameOverPage.OnRestartButton");
        // The restart does not tap by itself, so one tap is needed before the passes.
        Host.Tap();
        Assert.Equal(2, PlayPasses(2));
        WaitForDeath();
        Host.Wait(1.1f);
        // Two baskets reach the threshold, so this time the continue popup opens.
        Assert.True(UIManager.Instance.IsContinuePopupAvtive);
        Click("ContinueCheckPopup.OnOkButton");
        // OnTap resumes play after the continue; the next death is the run's second and goes to
        // game over without a popup.
        Click("ContinueCheckPopup.OnTap");
        WaitForDeath();
        Host.Wait(1.1f);
        Assert.Equal(6, Page);
        // A lost level leaves the saved unlocked level at 1.
        Assert.Equal(1, Save.CurrentUnlockedLevel);
    }

    [Fact]
    public void OnlyTheNextLockedLevelCanBeUnlockedWithAVideo()
    {
        OpenSelector();
        // level3 is not the next locked level, so its lock button opens no confirmation popup.
        Click("LevelSelectorStandard@level3.OnLockButton");
        // The popup counts as open when its first child is active.
        Assert.False(Find<ConfirmationPopup>().transform.GetChild(0).gameObject.activeSelf);

        Click("LevelSelectorStandard@level2.OnLockButton");
        Assert.True(Find<ConfirmationPopup>().transform.GetChild(0).gameObject.activeSelf);
        Click("ConfirmationPopup.OnOkBtn");
        // Printed looks for a line the run wrote; this one marks the reward video as watched,
        // after which level2 unlocks and the saved level becomes 2.
        Assert.True(Printed("[ads] reward video watched"));
        Assert.False(Button("level2").locked);
        Assert.Equal(2, Save.CurrentUnlockedLevel);

        // Unlocking an earlier level again never lowers the saved maximum.
        Button("level1").Unlock();
        Assert.Equal(2, Save.CurrentUnlockedLevel);
    }

    [Fact]
    public void AFailedVideoUnlocksNothing()
    {
        OpenSelector();
        // With failVideos set the confirmation's video does not complete, so the lock and the
        // saved level stay as they were.
        Game.adsManager.failVideos = true;
        Click("LevelSelectorStandard@level2.OnLockButton");
        Click("ConfirmationPopup.OnOkBtn");
        Assert.True(Button("level2").locked);
        Assert.Equal(1, Save.CurrentUnlockedLevel);
    }

    [Fact]
    public void FinishingLevelSevenAsksForARatingUntilReviewed()
    {
        LaunchToMainMenu();
        // As in the last-level test, the saved unlocked level is written before a relaunch so
        // level 7 is playable at once.
        Save.CurrentUnlockedLevel = 7;
        Relaunch();
        Host.Wait(5);
        Click("MainPage.OnLevelSelectorPage");
        PlayLevel("LevelSelectorStandard@level7");
        Assert.Equal(5, Page);
        // The popup's ok button reads Rate, showing that the win on level 7 opened the rating
        // request.
        Assert.Equal("Rate", Field<UnityEngine.UI.Text>(Find<ConfirmationPopup>(), "okText").text);
        Click("ConfirmationPopup.OnOkBtn");
        // The ok button opens the store page and records the review in the save.
        Assert.True(Printed("[url] market://details?id=com.norsatra.balls"));
        Assert.True(Save.Reviewed);

        Click("WinPage.OnRefreshButton");
        PlayLevel("LevelSelectorStandard@level7");
        // With Reviewed set, a second win on level 7 leaves the popup closed.
        Assert.False(Find<ConfirmationPopup>().transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ExtremeLevelsKeepTheirOwnProgress()
    {
        OpenSelector();
        Assert.True(Button("extreme2").locked);
        PlayLevel("LevelSelectorExtreme@extreme1");
        Assert.Equal(5, Page);
        // Extreme levels use their own finished list and unlocked counter, so the standard list
        // stays empty and the standard unlocked level stays at 1.
        Assert.Equal(new[] { 1 }, Save.extremeLevelFinished);
        Assert.Equal(2, Save.UnlockedExtremeLevel);
        Assert.Empty(Save.levelFinished);
        Assert.Equal(1, Save.CurrentUnlockedLevel);
        Assert.False(Button("extreme2").locked);
    }

    [Fact]
    public void TheUnlockAllPurchaseAnswersUnpaidUnlessATestCompletesIt()
    {
        OpenSelector();
        IAPButton iap = Find<IAPButton>("UnlockAll");
        Click("IAPButton@UnlockAll.PurchaseProduct");
        // The purchase answers unpaid, so nothing unlocks and the button stays usable.
        Assert.True(Printed("[iap] purchase dunkLevels -> unpaid"));
        Assert.True(iap.GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.True(Button("level2").locked);
        Assert.False(Save.UnlockedAllLevels);

        // CompletePurchase finishes the purchase from the test: the button hides and both the last
        // standard level and the last extreme level unlock.
        iap.CompletePurchase();
        Assert.False(iap.gameObject.activeSelf);
        Assert.False(Button("level8").locked);
        Assert.False(Button("extreme3").locked);
        Relaunch();
        // The unlock-all flag survives the relaunch, and the selector's btn field stays hidden
        // once all levels are unlocked.
        Assert.True(Save.UnlockedAllLevels);
        Host.Wait(5);
        Click("MainPage.OnLevelSelectorPage");
        Assert.False(Field<UnityEngine.UI.Button>(Find<LevelSelectorPage>(), "btn").gameObject.activeSelf);
    }
}
