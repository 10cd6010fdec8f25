/*
 * Covers the game modes page through the shared GameTest helpers: each mode card opens its levels
 * or its endless run, with the player type set to the card's. Mode levels keep unlocked and
 * finished lists in the save per player type and world, apart from the standard levels. Mode
 * endless scores go to their own best, leaderboard and stars, while the main BestScore stays
 * untouched.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 8: the game modes page, mode levels, mode endless, stars and the next-star popup.
/// </summary>
public class ModeTests : GameTest
{
    static ModData Card(PlayerType _type)
    {
        // Cards are found by GameObject name, Mode plus the PlayerType name, such as
        // ModeDefault02.
        return Find<ModData>("Mode" + _type);
    }

    void OpenModes()
    {
        LaunchToMainMenu();
        Click("MainPage.OnModLevelPlage");
        Assert.Equal(3, Page);
    }

    [Fact]
    public void ModeLevelsChainAndModeProgressSurvivesARelaunch()
    {
        OpenModes();
        Assert.Equal(9, Object.FindObjectsOfType<ModData>().Length);
        Assert.Equal("0", Field<Text>(Card(PlayerType.Default02), "uiLevelCurrent").text);
        // Before any play the card reads 0 of 3 levels.
        Assert.Equal(" / 3", Field<Text>(Card(PlayerType.Default02), "uiLevelMax").text);

        Click("ModData@ModeDefault02.OnPlayNormalMode");
        Assert.Equal(4, Page);
        LevelSelectorMode[] levels = Object.FindObjectsOfType<LevelSelectorMode>();
        // Only the first of the three mode levels starts unlocked.
        Assert.Equal(new[] { false, true, true }, levels.Select(l => l.locked).ToArray());

        Click("LevelSelectorMode@1.OnPlay");
        // Playing a mode level switches the player to the card's type.
        Assert.Equal(PlayerType.Default02, Game.playerManager.currentPlayerType);
        Assert.Equal(3, PlayPasses(3));
        Host.Frame();
        Assert.Equal(5, Page);
        Assert.True(Game.currentLevel.isMode);
        Assert.False(levels[1].locked);
        // Winning mode level 1 stores unlocked level 2 and finished list [1] under Default02 and
        // the normal world.
        Assert.Equal(2, Save.GetModUnlockedLevel(PlayerType.Default02, World.Normal));
        Assert.Equal(new[] { 1 }, Save.GetModFinishedLevel(PlayerType.Default02, World.Normal));
        Click("WinPage.OnRefreshButton");
        // Continue after a mode level win goes back to the mode levels page (4).
        Assert.Equal(4, Page);

        Relaunch();
        Assert.True(Save.PlayedModes);
        Assert.Equal(2, Save.GetModUnlockedLevel(PlayerType.Default02, World.Normal));
        Assert.Equal(new[] { 1 }, Save.GetModFinishedLevel(PlayerType.Default02, World.Normal));
        Host.Wait(5);
        Click("MainPage.OnModLevelPlage");
        Assert.Equal("1", Field<Text>(Card(PlayerType.Default02), "uiLevelCurrent").text);
        // One of three levels done gives a fill of 1/3, compared to 3 decimal places.
        Assert.Equal(1f / 3f, Field<Image>(Card(PlayerType.Default02), "progressBar").fillAmount, 3);
    }

    [Fact]
    public void ContinuingAfterTheLastModeLevelGoesToAllModeLevelsDone()
    {
        OpenModes();
        // Writing unlocked level 3 in the save makes the last mode level playable at once.
        Save.SetModUnlockedLevel(PlayerType.Default03, World.Normal, 3);
        Click("ModData@ModeDefault03.OnPlayNormalMode");
        Click("LevelSelectorMode@3.OnPlay");
        Assert.Equal(3, PlayPasses(3));
        Host.Frame();
        Click("WinPage.OnRefreshButton");
        // Past the last mode level, continue leads to page 12.
        Assert.Equal(12, Page);
    }

    [Fact]
    public void AModeEndlessBestIsSavedPostedAndStarredThenTheNextStarPopupOpens()
    {
        OpenModes();
        Click("ModData@ModeThreePointLimit.OnPlayEndlessMode");
        Assert.Equal(PlayerType.ThreePointLimit, Game.playerManager.currentPlayerType);
        // In ThreePointLimit the second basket does not score until a wall is touched.
        PlayPasses(1);
        Host.Tap();
        WaitForDeath();
        Host.Wait(1.1f);
        Click("ContinueCheckPopup.CancelPopup");
        Assert.Equal(6, Page);
        // One scoring basket gives 2; the mode endless best stores it with no star yet, it is
        // posted to its own leaderboard, and the main BestScore stays 0.
        Assert.Equal(2, Save.GetModeEndless(PlayerType.ThreePointLimit, World.Normal));
        Assert.Equal(0, Save.GetModInfo(PlayerType.ThreePointLimit, World.Normal).currentStars);
        Assert.True(Printed("[leaderboard] longshot 2"));
        Assert.Equal(0, Game.BestScore);
        Host.Wait(1);
        // With no star earned, the next-star popup stays closed a second after game over.
        Assert.False(Find<NextStarPopup>().transform.GetChild(0).gameObject.activeSelf);

        // A score reaching the first star limit gives a star, and a second later the popup.
        Click("GameOverPage.OnRestartButton");
        Host.Tap();
        PlayPasses(1);
        // OnLose is called directly with 4 times the coin multiplier, a score reaching the first
        // star limit.
        Game.currentLevel.OnLose(4 * Game.CoinMultiplier);
        Assert.Equal(1, Save.GetModInfo(PlayerType.ThreePointLimit, World.Normal).currentStars);
        Host.Wait(1.1f);
        NextStarPopup popup = Find<NextStarPopup>();
        Assert.True(popup.transform.GetChild(0).gameObject.activeSelf);
        // A second later the popup is open and its text reads 6 as the next star.
        Assert.Equal("6", Field<Text>(popup, "uiNextStar").text);
    }

    [Fact]
    public void StarsFollowTheLimitsAndNeverGoDown()
    {
        OpenModes();
        ModData card = Card(PlayerType.TimePlayer);
        // A hand-built endless LevelInfo for TimePlayer, using the card's OnLoseEndless as its
        // lose callback, is made the current level so the card's scores are saved against it.
        LevelInfo endless = new LevelInfo(World.Normal, PlayerType.TimePlayer, PlayerVisuals.OneBall, "endless1", true, false, true, 0, 0, 0, true, null, card.OnLoseEndless);
        Game.currentLevel = endless;
        card.OnLoseEndless(7);
        // A first score of 7 gives 2 stars at once, and 12 raises them to 3 and is posted as the
        // new best.
        Assert.Equal(2, Save.GetModInfo(PlayerType.TimePlayer, World.Normal).currentStars);
        card.OnLoseEndless(12);
        Assert.Equal(3, Save.GetModInfo(PlayerType.TimePlayer, World.Normal).currentStars);
        Assert.True(Printed("[leaderboard] timelimit 12"));
        // A lower score is no new best and changes nothing.
        card.OnLoseEndless(4);
        Assert.Equal(12, Save.GetModeEndless(PlayerType.TimePlayer, World.Normal));
        Assert.Equal(3, Save.GetModInfo(PlayerType.TimePlayer, World.Normal).currentStars);
    }
}
