using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 9: every PlayerType plays by its own rules.
/// </summary>
public class PlayerTypeTests : GameTest
{
    /// <summary>
    /// Starts the endless mode of a type from its card; the card's button taps once.
    /// </summary>
    BasePlayer StartMode(PlayerType _type)
    {
        LaunchToMainMenu();
        Click("MainPage.OnModLevelPlage");
        Click("ModData@Mode" + _type + ".OnPlayEndlessMode");
        Assert.Equal(_type, Game.playerManager.currentPlayerType);
        return Game.playerManager.currentPlayer;
    }

    static InGamePage InGame { get { return Find<InGamePage>(); } }

    static bool Showing(string _effect)
    {
        return Field<Component>(InGame, _effect).gameObject.activeSelf;
    }

    [Fact]
    public void EveryTypePlaysItsOwnWay()
    {
        BasePlayer player = StartMode(PlayerType.Default03);
        Assert.True(player.rb.velocity.x < 0);
        Host.Wait(0.2f);
        Host.Tap();
        Assert.True(player.rb.velocity.x > 0);

        player = StartMode(PlayerType.HoldPlayer);
        Host.Hold(0.5f);
        Assert.True(player.rb.velocity.y > 5);

        player = StartMode(PlayerType.FlappyPlayer);
        Assert.Equal(new Vector2(1.5f, 7f), player.rb.velocity, new VectorComparer());

        // Extreme levels 2 and 3 are won with SpinAround and Boomerang, after extreme 1 in the same
        // session: each game start gives a live player.
        LaunchToMainMenu();
        Click("MainPage.OnLevelSelectorPage");
        Click("LevelSelectorExtreme@extreme1.OnPlay");
        Assert.Equal(3, PlayPasses(3));
        Host.Frame();
        Click("WinPage.OnRefreshButton");
        Click("LevelSelectorExtreme@extreme2.OnPlay");
        player = Game.playerManager.currentPlayer;
        Assert.IsType<SpinAround>(player);
        Assert.False(PlayerManager.isPlayerDead);
        // It turns anticlockwise at releaseSpinSpeed (180), and clockwise at holdSpinSpeed (90)
        // while held.
        float rotation = player.rb.rotation;
        Host.Wait(0.2f);
        Assert.InRange(player.rb.rotation - rotation, 32, 40);
        rotation = player.rb.rotation;
        Input.SetTouch(TouchPhase.Began);
        Host.Wait(0.2f);
        Input.ClearTouch();
        Assert.InRange(rotation - player.rb.rotation, 9, 19);
        // It climbs by itself through the turned-over baskets.
        for (int frame = 0; frame < 600 && Page == 1; frame++)
        {
            Host.Frame();
        }
        Assert.Equal(5, Page);

        Click("WinPage.OnRefreshButton");
        Click("LevelSelectorExtreme@extreme3.OnPlay");
        Boomerang boomerang = Assert.IsType<Boomerang>(Game.playerManager.currentPlayer);
        Assert.False(boomerang.isSpinning);
        Assert.True(boomerang.rb.velocity.y > 0);
        Host.Tap();
        Assert.True(boomerang.isSpinning);
        // A tap whenever it falls well below the next basket lifts it over it to drop through.
        for (int frame = 0; frame < 1200 && Page == 1; frame++)
        {
            Host.Frame();
            if (boomerang.rb.velocity.y < 0 && boomerang.transform.position.y < Game.levelLoader.GetNextLayerByThePlayer().transform.position.y - 0.5f)
            {
                Host.Tap();
            }
        }
        Assert.Equal(5, Page);
    }

    [Fact]
    public void AfterAPassThreePointLimitScoresOnlyOnceTheBallTouchesAWall()
    {
        DefaultPlayer player = (DefaultPlayer)StartMode(PlayerType.ThreePointLimit);
        Assert.Equal(1, PlayPasses(1));
        Assert.False(player.canScore);
        Host.Tap();
        for (int frame = 0; frame < 120 && !Showing("reversePass"); frame++)
        {
            Host.Frame();
        }
        Assert.True(Showing("reversePass"));
        Assert.Equal(2, Game.LevelCollectCoins);

        // Sent toward the side wall, the ball scores again once it leaves the wall.
        player.rb.velocity = new Vector2(20, 0);
        for (int frame = 0; frame < 60 && !player.canScore; frame++)
        {
            Host.Frame();
        }
        Assert.True(player.canScore);
    }

    [Fact]
    public void LimitPlayerSpendsTriesAndDiesAfterRunningOutInEveryRound()
    {
        LimitPlayer player = (LimitPlayer)StartMode(PlayerType.LimitPlayer);
        int deaths = 0;
        EventManager.Instance.onPlayerDeath += () => deaths++;
        Text tries = Field<Text>(InGame, "currentTimeScore");
        Assert.Equal("5", tries.text);
        Host.Tap();
        Assert.Equal("4", tries.text);
        Assert.Equal(Color.white, tries.color);
        // A pass adds maxTries, or swishTries for a perfect one.
        Assert.Equal(1, PlayPasses(1));
        Assert.Equal(4 + player.swishTries, player.currentTries);

        for (int round = 0; round < 2; round++)
        {
            while (player.currentTries > 0)
            {
                Host.Tap();
                Assert.Equal(player.currentTries.ToString(), tries.text);
                Assert.Equal(player.currentTries <= 3 ? Color.red : Color.white, tries.color);
            }
            Host.Tap();
            Assert.True(Showing("noMoreTaps"));
            Host.Wait(0.3f);
            Assert.False(PlayerManager.isPlayerDead);
            WaitForDeath();
            Host.Wait(6);
            // The countdown of the round ends with its death: no second death, game over once.
            Assert.Equal(round + 1, deaths);
            Click("GameOverPage.OnRestartButton");
            Assert.Equal(Color.white, tries.color);
            Host.Tap();
        }
    }

    [Fact]
    public void LimitPlayerDiesWhenTheAutomaticDeathTimeRunsOut()
    {
        LimitPlayer player = (LimitPlayer)StartMode(PlayerType.LimitPlayer);
        player.automaticDeathTime = 2f;
        // A pass made after the last try gives tries again and calls the countdown off.
        player.currentTries = 1;
        Host.Tap();
        Host.Tap();
        Assert.Equal(1, PlayPasses(1));
        Host.Tap();
        Assert.Equal(3, PlayPasses(3));

        player.automaticDeathTime = 0.2f;
        player.currentTries = 0;
        Host.Tap();
        Host.Wait(0.1f);
        Assert.False(PlayerManager.isPlayerDead);
        Host.Wait(0.15f);
        Assert.True(PlayerManager.isPlayerDead);
    }

    [Fact]
    public void TimePlayerCountsDownIsResetByAPassAndDiesAtZero()
    {
        TimePlayer player = (TimePlayer)StartMode(PlayerType.TimePlayer);
        Host.Wait(0.5f);
        Assert.Equal("4", Field<Text>(InGame, "currentTimeScore").text);
        Assert.True(Field<Image>(InGame, "timeProgress").fillAmount < 1);
        Assert.Equal(1, PlayPasses(1));
        Assert.Equal(1, Field<Image>(InGame, "timeProgress").fillAmount, 1);

        // A pass sets the clock back to startTime; at zero a tap shows no-more-time, and the
        // automatic death follows.
        player.automaticDeathTime = 0.3f;
        player.startTime = 0.1f;
        EventManager.Instance.SendPlayerPerfect(true);
        Host.Wait(0.15f);
        Assert.False(player.canJump);
        Host.Tap();
        Assert.True(Showing("noMoreTime"));
        Assert.False(PlayerManager.isPlayerDead);
        Host.Wait(0.3f);
        Assert.True(PlayerManager.isPlayerDead);
    }

    [Fact]
    public void WallToWallTurnsAtTheWalls()
    {
        // Played before the tutorial, its first tap frees the ball all the same.
        LaunchToMainMenu();
        Save.PlayedTutorial = false;
        Click("MainPage.OnModLevelPlage");
        Click("ModData@ModeWallToWall.OnPlayEndlessMode");
        WallToWall player = (WallToWall)Game.playerManager.currentPlayer;
        Assert.True(player.rb.velocity.x > 0);
        Transform arrow = Field<GameObject>(InGame, "wallToWallArrow").transform;
        float angle = arrow.eulerAngles.z;
        for (int frame = 0; frame < 120 && arrow.eulerAngles.z == angle; frame++)
        {
            Host.Frame();
        }
        Assert.Equal(180, Mathf.Abs(arrow.eulerAngles.z - angle), 1);
        // Every wall hit turns the next jump away from that wall. No baskets are in the way.
        Game.levelLoader.Clear();
        System.Collections.Generic.List<int> turns = new System.Collections.Generic.List<int>();
        EventManager.Instance.onPlayerHitWall += () => turns.Add(player.modifier * System.Math.Sign(player.transform.position.x));
        for (int tap = 0; tap < 30 && turns.Count < 4; tap++)
        {
            Host.Tap();
            Host.Wait(0.5f);
        }
        Assert.Equal(new[] { -1, -1, -1, -1 }, turns);
    }

    [Fact]
    public void HoldPlayerJumpsWithTheTimeHeldUpToItsCap()
    {
        HoldPlayer player = (HoldPlayer)StartMode(PlayerType.HoldPlayer);
        Host.Hold(0.1f);
        float shortHold = player.rb.velocity.y;
        Host.Hold(0.2f);
        float longerHold = player.rb.velocity.y;
        Host.Hold(0.3f);
        float capped = player.rb.velocity.y;
        Host.Hold(0.4f);
        Assert.True(longerHold > shortHold + 3);
        Assert.Equal(capped, player.rb.velocity.y, 1);
        Assert.True(capped < player.pushForce * player.maxMupltiplier + 0.01f);
    }

    [Fact]
    public void AFlappyPassThroughTheMiddleIsPerfect()
    {
        FlappyPlayer player = (FlappyPlayer)StartMode(PlayerType.FlappyPlayer);
        Vector3 basket = Game.levelLoader.GetNextLayerByThePlayer().basket.transform.position;
        player.transform.position = basket + new Vector3(0, 1, 0);
        player.rb.velocity = Vector2.zero;
        for (int frame = 0; frame < 60 && Game.LevelCollectCoins == 0; frame++)
        {
            Host.Frame();
        }
        Assert.True(player.isPerfect);
        Assert.Equal(2, Game.LevelCollectCoins);
        Assert.True(Showing("flappyPerfect"));
    }

    [Fact]
    public void TheSavedPlayerTypeIsReadBackAtLaunch()
    {
        LaunchToMainMenu();
        Save.CurrentPlayerType = PlayerType.HoldPlayer;
        Relaunch();
        Assert.Equal(PlayerType.HoldPlayer, Save.CurrentPlayerType);
        Assert.Equal(PlayerType.HoldPlayer, Game.MainEndlessLevel.currentGameplay);
    }

    class VectorComparer : System.Collections.Generic.IEqualityComparer<Vector2>
    {
        public bool Equals(Vector2 a, Vector2 b) { return Vector2.Distance(a, b) < 0.3f; }
        public int GetHashCode(Vector2 v) { return 0; }
    }
}
