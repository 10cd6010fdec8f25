/*
 * Plays the main endless game from the main menu through the shared GameTest helpers: start, tap,
 * pass baskets, die, then check score, coins, the continue popup and the game over page.
 * WaitForDeath runs the game until the player dies, and the waits after it give the game time to
 * choose between the continue popup and page 6. Relaunches check what the runs stored in the save.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 2 to 4: the main endless game, death and continue, the game over page.
/// </summary>
public class MainGameTests : GameTest
{
    void StartMainGame()
    {
        LaunchToMainMenu();
        Click("MainPage.OnStartGame");
        // Page 1 is the in-game page the start button opens; the ball still needs a tap before it
        // moves.
        Assert.Equal(1, Page);
    }

    [Fact]
    public void BasketsScoreAndTheBestScoreIsKeptSavedAndPosted()
    {
        StartMainGame();
        Host.Tap();
        // The first basket is passed clean, the second touches a rim.
        Assert.Equal(2, PlayPasses(2));
        // A clean pass scores 2 and a rim pass 1, so 2 + 1 = 3; a single clean pass later scores
        // 2.
        Assert.Equal(3, Game.ActualScore);
        Assert.Equal("3", Find<Text>("normalScore").text);
        // The score passes the previous best of 0, so the new best was shown during this run.
        Assert.True(Find<InGamePage>() != null && Field<bool>(Find<InGamePage>(), "didShowNewBest"));
        // Coins are added to the total only when the run ends.
        Assert.Equal(0, Game.TotalCoins);

        WaitForDeath();
        Host.Wait(6);
        Assert.Equal(6, Page);
        // At game over the run's 3 coins are added, the best score is kept and posted to the
        // leaderboard, and an interstitial is shown.
        Assert.Equal(3, Game.TotalCoins);
        Assert.Equal(3, Game.BestScore);
        Assert.True(Printed("[leaderboard] main 3"));
        Assert.True(Printed("[ads] interstitial"));

        // A restart in the same session that stays below the new best shows no new best.
        Click("GameOverPage.OnRestartButton");
        Host.Tap();
        Assert.Equal(1, PlayPasses(1));
        // One clean pass scores 2, under the best of 3, so didShowNewBest stays false.
        Assert.Equal(2, Game.ActualScore);
        Assert.False(Field<bool>(Find<InGamePage>(), "didShowNewBest"));

        Relaunch();
        Assert.Equal(3, Save.MaxScore);
        Assert.Equal(3, Save.TotalCoins);
        // Only the first run ended before the relaunch, and one game is counted.
        Assert.Equal(1, Save.TotalGamesPlayed);

        // A lower score keeps the best.
        Host.Wait(5);
        Click("MainPage.OnStartGame");
        // Without a tap the run dies at score 0, below the best of 3.
        WaitForDeath();
        Host.Wait(1.1f);
        Assert.Equal(3, Game.BestScore);
        Assert.Equal(3, Save.MaxScore);
    }

    [Fact]
    public void DeathOffersAContinueThatResumesFromTheCheckpoint()
    {
        StartMainGame();
        Host.Tap();
        // One clean pass makes score 2, the lowest score that allows a continue.
        PlayPasses(1);
        WaitForDeath();
        Host.Wait(1.1f);
        Assert.True(UIManager.Instance.IsContinuePopupAvtive);

        Click("ContinueCheckPopup.OnOkButton");
        Assert.True(Printed("[ads] reward video watched"));
        // The watched reward video revives the player at once.
        Assert.False(PlayerManager.isPlayerDead);
        Vector3 checkpoint = Game.playerManager.currentPlayer.transform.position;
        Host.Wait(5);
        // The revived player is held at the checkpoint until OnTap, even across five seconds, and
        // the page stays 1.
        Assert.Equal(checkpoint, Game.playerManager.currentPlayer.transform.position);
        Assert.Equal(1, Page);

        Click("ContinueCheckPopup.OnTap");
        Assert.False(UIManager.Instance.IsContinuePopupAvtive);
        Host.Wait(0.3f);
        // After OnTap the ball rises above the checkpoint within 0.3 seconds.
        Assert.True(Game.playerManager.currentPlayer.transform.position.y > checkpoint.y);

        // A second death in the same run goes straight to game over.
        WaitForDeath();
        Host.Wait(1.1f);
        Assert.False(UIManager.Instance.IsContinuePopupAvtive);
        Assert.Equal(6, Page);
        // The total is 2 coins: only the one pass made before the continue was scored.
        Assert.Equal(2, Game.TotalCoins);
    }

    [Fact]
    public void TheCountdownRunningOutGoesToGameOver()
    {
        StartMainGame();
        Host.Tap();
        PlayPasses(1);
        WaitForDeath();
        Host.Wait(1.1f);
        Assert.True(UIManager.Instance.IsContinuePopupAvtive);
        // With no video to show, continue leaves the countdown running.
        Game.adsManager.noVideos = true;
        Click("ContinueCheckPopup.OnOkButton");
        // 4.1 seconds outlasts the popup's countdown, which then ends in game over.
        Host.Wait(4.1f);
        Assert.False(UIManager.Instance.IsContinuePopupAvtive);
        Assert.Equal(6, Page);
    }

    [Fact]
    public void ThereIsNoContinueBelowAScoreOfTwo()
    {
        StartMainGame();
        // No tap means no basket, and score 0 is under the continue threshold.
        WaitForDeath();
        Host.Wait(1.1f);
        Assert.False(UIManager.Instance.IsContinuePopupAvtive);
        Assert.Equal(6, Page);
    }

    [Fact]
    public void GameOverPageShowsTheRunAndRestartsOrGoesHome()
    {
        StartMainGame();
        Host.Tap();
        PlayPasses(1);
        WaitForDeath();
        Host.Wait(6);
        GameOverPage page = Find<GameOverPage>();
        // One clean pass makes score, best and coins all read 2.
        Assert.Equal("2", Field<Text>(page, "uiScore").text);
        Assert.Equal("2", Field<Text>(page, "uiBest").text);
        Assert.Equal("2", Field<Text>(page, "uiCoins").text);
        // The first lost game: the labels shown are the ones whose rules allow it.
        Assert.NotEmpty(page.activeLabels);
        Assert.All(page.activeLabels, label => Assert.True(label.GetComponent<GameOverLabel>().IsAvailable()));

        Click("GameOverPage.OnRestartButton");
        Assert.Equal(1, Page);
        // Restart resets the run: no level coins, the next layer back to index 0 and the player
        // within 0.1 of the start position.
        Assert.Equal(0, Game.LevelCollectCoins);
        Assert.Equal(0, Game.levelLoader.GetNextLayerByThePlayer().index);
        Assert.True(Vector3.Distance(Game.levelLoader.startPosition, Game.playerManager.currentPlayer.transform.position) < 0.1f);
        Host.Tap();
        Host.Wait(0.3f);
        // A tap after the restart lifts the player above the start.
        Assert.True(Game.playerManager.currentPlayer.transform.position.y > Game.levelLoader.startPosition.y);
        WaitForDeath();
        Host.Wait(6);
        Click("GameOverPage.OnHomeButton");
        Assert.Equal(0, Page);
    }
}
