/*
 * Covers the menus outside play: the sound popup, invite links, about and web pages, the tutorial,
 * pause and backgrounding, the environment tiles, the debug panel and the loading and fps
 * counters. Each test drives handlers by name with Click, reads private fields with Field, and
 * checks outside calls, such as opened links, by the lines Printed finds. Choices that should
 * persist are checked again after Relaunch rereads the save.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 16 to 23: sound, invite, about and web pages, tutorial, pause, environment, debug panel,
/// counters.
/// </summary>
public class MenuTests : GameTest
{
    static bool Open(MenuPopup _popup)
    {
        // A popup counts as open when its first child is active.
        return _popup.transform.GetChild(0).gameObject.activeSelf;
    }

    [Fact]
    public void TheSoundPopupTogglesSoundAndMusicAndTheChoiceIsKept()
    {
        LaunchToMainMenu();
        Click("MainPage.OnChangeSoundButton");
        Assert.True(Open(Find<SoundPopup>()));
        Click("SoundPopup.OnSoundButton");
        Click("SoundPopup.OnMusicButton");
        // Both toggles flip from on: sound off is written to the save at once, and both
        // user-stopped flags are set.
        Assert.False(Save.SoundOn);
        Assert.True(Game.audioManager.IsSoundStopedByUser);
        Assert.True(Game.audioManager.IsMusicStopedByUser);
        Assert.True(Field<GameObject>(Find<SoundPopup>(), "musicOff").activeSelf);

        // After the relaunch both choices come back from the save, and the audio manager starts
        // with sound stopped by the user.
        Relaunch();
        Assert.False(Save.SoundOn);
        Assert.False(Save.MusicOn);
        Assert.True(Game.audioManager.IsSoundStopedByUser);
        Host.Wait(5);
        Click("MainPage.OnChangeSoundButton");
        Click("SoundPopup.OnMusicButton");
        // One more music click turns music back on and clears its flag.
        Assert.False(Game.audioManager.IsMusicStopedByUser);
    }

    [Fact]
    public void TheInvitePopupOpensEachWayToInvite()
    {
        LaunchToMainMenu();
        Click("MainPage.OnShareButton");
        Assert.True(Open(Find<InvitePopup>()));
        Click("InvitePopup.OnFacebookButton");
        Click("InvitePopup.OnEmailButton");
        Click("InvitePopup.OnSMSBUtton");
        Click("InvitePopup.OnWhatsAppButton");
        Click("InvitePopup.OnViberButton");
        Click("InvitePopup.OnTelegramButton");
        Assert.True(Printed("[facebook] invite https://fb.me/APP_LINK_ID"));
        // Each remaining button opens a URL scheme; the second argument to Assert.True names the
        // link that failed.
        foreach (string link in new[] { "mailto:?subject=DunkALot&body=Check", "sms:?&body=Check", "whatsapp://send?text=Check", "viber://forward?text=Check", "tg://msg?text=test" })
        {
            Assert.True(Printed("[url] " + link), link);
        }
    }

    [Fact]
    public void AboutUsAndWebPageOpenTheirLinksAndGoBack()
    {
        LaunchToMainMenu();
        Click("MainPage.OnAboutUsButton");
        Assert.Equal(9, Page);
        Click("AboutUsPage.OnCheckOutButton");
        Assert.True(Printed("[url] https://play.google.com/store/apps/developer?id=ExampleStudio"));
        Click("AboutUsPage.OnFacebookBtn");
        Click("AboutUsPage.OnInstagramBtn");
        Click("AboutUsPage.OnNewsletterButton");
        Assert.True(Printed("[url] https://www.facebook.com/ExampleStudio/"));
        Assert.True(Printed("[url] instagram://user?username=examplestudio"));
        Assert.True(Printed("[url] https://studio.example/newsletter"));

        // Click can pass an argument: here UIManager.ChangePage receives 14 and opens the web page
        // directly.
        Click("UIManager.ChangePage", "14");
        Click("WebPage.OnFacebookBtn");
        Assert.True(Printed("[url] fb://page/FACEBOOK_PAGE_ID"));
        Click("WebPage.HomeButton");
        // The web page's home button goes back to the about page (9), and the about page's goes to
        // the main menu (0).
        Assert.Equal(9, Page);
        Click("AboutUsPage.HomeButton");
        Assert.Equal(0, Page);
    }

    [Fact]
    public void TheTutorialHoldsThePlayerUntilItsButtonThenWinsOrLoses()
    {
        LaunchToMainMenu();
        // Clearing PlayedTutorial before the relaunch makes the start button open the tutorial
        // page (7) instead of play.
        Save.PlayedTutorial = false;
        Relaunch();
        Host.Wait(5);
        Click("MainPage.OnStartGame");
        Assert.Equal(7, Page);
        Click("TutorialPage.OnPlay");
        Assert.Equal(1, Page);
        Assert.True(Field<GameObject>(Find<InGamePage>(), "tutorial").activeSelf);
        Vector3 held = Game.playerManager.currentPlayer.transform.position;
        Host.Wait(1);
        // Until the tutorial button is pressed the player stays where it is, even over a second.
        Assert.Equal(held, Game.playerManager.currentPlayer.transform.position);

        Click("InGamePage.OnTutBtn");
        Assert.False(Field<GameObject>(Find<InGamePage>(), "tutorial").activeSelf);
        Assert.Equal(2, PlayPasses(2));
        Host.Frame();
        // Two passes win the tutorial: back on page 7 with the win view, the tutorial marked
        // played, and PlaysWon still 0.
        Assert.Equal(7, Page);
        Assert.True(Field<GameObject>(Find<TutorialPage>(), "winPage").activeSelf);
        Assert.True(Save.PlayedTutorial);
        Assert.Equal(0, Game.PlaysWon);

        // Losing it shows the lose page; continue starts the main endless.
        Click("TutorialPage.OnPlay");
        WaitForDeath();
        Host.Wait(1.1f);
        // Cancelling the continue popup after the death shows the tutorial's lose view.
        Click("ContinueCheckPopup.CancelPopup");
        Assert.Equal(7, Page);
        Assert.True(Field<GameObject>(Find<TutorialPage>(), "losePage").activeSelf);
        Click("TutorialPage.OnContinue");
        Assert.Equal(1, Page);
        Assert.Same(Game.MainEndlessLevel, Game.currentLevel);
        // Played once, the tutorial no longer holds the ball to the vertical.
        Host.Tap();
        // The tap now gives a sideways velocity, so x is no longer 0.
        Assert.NotEqual(0, Game.playerManager.currentPlayer.rb.velocity.x);
    }

    [Fact]
    public void PauseStopsTimeAndTheBackgroundPausesPlay()
    {
        LaunchToMainMenu();
        Click("MainPage.OnStartGame");
        Host.Tap();
        Click("InGamePage.OnPauseGame");
        // Pause sets timeScale to 0, so the player does not move over a second of waiting.
        Assert.Equal(0, Time.timeScale);
        Vector3 paused = Game.playerManager.currentPlayer.transform.position;
        Host.Wait(1);
        Assert.Equal(paused, Game.playerManager.currentPlayer.transform.position);
        Click("InGamePage.OnResumeGame");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Field<GameObject>(Find<InGamePage>(), "pausePage").activeSelf);

        int games = Save.TotalGamesPlayed;
        // Host.Run("pause") sends the app to the background; the game answers with its pause page
        // and timeScale 0.
        Host.Run("pause");
        Assert.True(Field<GameObject>(Find<InGamePage>(), "pausePage").activeSelf);
        Assert.Equal(0, Time.timeScale);
        // Going to the background counts no game; coming back counts a login.
        Assert.Equal(games, Save.TotalGamesPlayed);
        Host.Run("resume");
        // The resume counts a second login after the launch's first.
        Assert.Equal(2, Save.TotalLogin);
        Click("InGamePage.OnResumeGame");

        // Under the continue popup the background only freezes time.
        PlayPasses(1);
        WaitForDeath();
        Host.Wait(1.1f);
        // With the continue popup up, going to the background sets time to 0 without opening the
        // pause page, and coming back sets it to 1.
        Host.Run("pause");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Field<GameObject>(Find<InGamePage>(), "pausePage").activeSelf);
        Host.Run("resume");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EnvironmentTilesRecycleAsTheCameraClimbsAndAreLaidOutAgainEachGame()
    {
        LaunchToMainMenu();
        EnvironmentManager environment = Find<EnvironmentManager>();
        // WallTopStartPosition is where the first left wall starts; the check allows 2 decimal
        // places.
        float top = environment.WallTopStartPosition;
        Assert.Equal(top, environment.leftWalls[0].transform.position.y, 2);
        Click("MainPage.OnStartGame");
        Host.Tap();
        PlayPasses(6);
        Transform cam = environment.mainCam.transform;
        // Six passes lift the camera above y 20.
        Assert.True(cam.position.y > 20);
        foreach (InGameEnvironmentBase wall in environment.leftWalls)
        {
            // Every wall and background tile stays within DistanceBound of the camera, so tiles
            // left below were moved up as it climbed.
            Assert.True(Mathf.Abs(wall.transform.position.y - cam.position.y) <= environment.DistanceBound);
        }
        foreach (InGameEnvironmentBase tile in environment.BackgroundTiles)
        {
            Assert.True(Mathf.Abs(tile.transform.position.y - cam.position.y) <= environment.DistanceBound);
        }

        WaitForDeath();
        Host.Wait(6);
        Click("GameOverPage.OnRestartButton");
        // A restart lays the walls out again at the start height, and so does going home after a
        // new game.
        Assert.Equal(top, environment.leftWalls[0].transform.position.y, 2);
        Host.Wait(6);
        Click("GameOverPage.OnHomeButton");
        Click("MainPage.OnStartGame");
        Host.Tap();
        PlayPasses(3);
        WaitForDeath();
        Host.Wait(6);
        Click("GameOverPage.OnHomeButton");
        Assert.Equal(top, environment.leftWalls[0].transform.position.y, 2);
    }

    [Fact]
    public void TheDebugPanelTintsTheBackgroundAndUnlocksEverything()
    {
        LaunchToMainMenu();
        Assert.False(Field<GameObject>(Find<MainPage>(), "debugButton").activeSelf);
        // DEBUG_PANEL is set before the second launch, which shows the debug button, and cleared
        // after it so the process environment is left as it was.
        System.Environment.SetEnvironmentVariable("DEBUG_PANEL", "1");
        LaunchToMainMenu();
        System.Environment.SetEnvironmentVariable("DEBUG_PANEL", null);
        Assert.True(Field<GameObject>(Find<MainPage>(), "debugButton").activeSelf);
        Click("MainPage.OnDebugButton");
        Assert.True(Field<GameObject>(Find<MainPage>(), "debugPanel").activeSelf);
        // Click can call a property setter: set_text fills each of the R, G and B fields.
        Click("InputField@R.set_text", "255");
        Click("InputField@G.set_text", "0");
        Click("InputField@B.set_text", "51");
        Click("MainPage.OnFieldChanged");
        // 255, 0 and 51 divided by 255 give 1, 0 and 0.2, the tint expected on the moving
        // background and its first tile.
        Color tint = new Color(1, 0, 0.2f);
        Assert.Equal(tint, Find<EnvironmentManager>().MoovingBgColor);
        Assert.Equal(tint, Field<SpriteRenderer>(Find<EnvironmentManager>().BackgroundTiles[0], "spriteRenderer").color);

        Click("MainPage.OnDebugUnlockAllLevels");
        Assert.True(Save.UnlockedAllLevels);
        // The debug unlock also grants every skin, so the saved characters match playerSkins in
        // count, and the eighth selector button is unlocked.
        Assert.Equal(Game.playerManager.playerSkins.Count, Save.characters.Count);
        Assert.False(UIManager.Instance.levelSelector.GetComponentsInChildren<LevelSelectorBase>(true)[7].locked);
    }

    [Fact]
    public void TheLoadingPageCountsDownAndTheFpsCounterShowsTheFrameRate()
    {
        Launch();
        Text counter = Find<LoadingScreen>().uiCounter;
        Host.Wait(1);
        // One second in the counter reads 7 and four seconds in it reads 4, one step per second.
        Assert.Equal("7", counter.text);
        Host.Wait(3);
        Assert.Equal("4", counter.text);
        Assert.Equal("60", Field<Text>(Find<FPSCounter>(), "countText").text);
    }
}
