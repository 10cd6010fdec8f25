using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 13 to 15: the characters page and skins, restored purchases, leaderboards.
/// </summary>
public class CharacterTests : GameTest
{
    [Fact]
    public void ACharacterIsBoughtThenChosenAndTheBallAndEnvironmentTakeItsSkin()
    {
        LaunchToMainMenu();
        Click("MainPage.OnStoreButton");
        Assert.Equal(8, Page);
        CharacterSelectPage page = Find<CharacterSelectPage>();
        Assert.Equal(Game.playerManager.playerSkins.Count, Field<UICharacter[]>(page, "characters").Length);

        // A locked skin is bought through its store id, and the store answers unpaid.
        Click("CharacterSelectPage.OnCharacter", "3");
        Assert.True(Printed("[iap] purchase skinNeon -> unpaid"));
        Assert.Equal(0, Save.CurrentCharacter);
        UICharacter neon = Field<UICharacter[]>(page, "characters")[3];
        Assert.True(Field<Image>(neon, "img").gameObject.activeSelf);

        // A completed purchase unlocks it while the page is open.
        Field<IAPButton>(page, "buyButton").CompletePurchase();
        Assert.Contains(3, Save.characters);
        Assert.False(Field<Image>(neon, "img").gameObject.activeSelf);
        Assert.True(Save.RemoveAds);

        Click("CharacterSelectPage.OnCharacter", "3");
        PlayerSkin skin = Game.playerManager.playerSkins[3];
        Assert.Equal(3, Save.CurrentCharacter);
        Ball ball = Find<Ball>();
        Assert.Same(skin.ballSkin, Field<SpriteRenderer>(ball, "ballRenderer").sprite);
        Assert.Same(skin.deathTexture, Field<ParticleSystemRenderer>(ball, "dieFxRenderer").material.GetTexture("_MainTex"));
        Assert.Equal(skin.trailColor, Field<TrailRenderer>(ball, "trail").startColor);
        EnvironmentManager environment = Find<EnvironmentManager>();
        Assert.True(Field<GameObject>(environment, "gradientContainer").activeSelf);
        Assert.Equal(skin.currentGradientColor, Field<SpriteRenderer[]>(environment, "gradientSpriters")[0].color);
        Assert.Contains(Field<SpriteRenderer>(environment.leftWalls[0], "spriteRenderer").sprite, skin.environment.WallsSkin);
        Assert.Equal(skin.environment.AvailableVigniete, Field<GameObject>(environment, "Vigniete").activeSelf);
        Assert.Same(skin.environment.starUIController, Field<Animator>(Find<InGamePage>(), "starAnimator").runtimeAnimatorController);

        // A skin without trail colour hides the trail; one with its own background colour tints it.
        Save.UnlockCharacter(2);
        Save.UnlockCharacter(5);
        Click("CharacterSelectPage.OnCharacter", "2");
        Assert.False(Field<TrailRenderer>(ball, "trail").gameObject.activeSelf);
        Click("CharacterSelectPage.OnCharacter", "5");
        Assert.Equal(Game.playerManager.playerSkins[5].currentSkinBgColor, environment.MoovingBgColor);

        Relaunch();
        Host.Wait(5);
        Assert.Equal(5, Game.playerManager.currentSkin);
    }

    [Theory]
    [InlineData("dunkLevels")]
    [InlineData("dunkVIP")]
    [InlineData("skinGold")]
    public void RestoredPurchasesUnlockWhatWasBought(string _product)
    {
        LaunchToMainMenu();
        IAPButton.Restore(_product);
        int vip = Game.playerManager.GetVipCharacter();
        bool levels = _product != "skinGold";
        Assert.Equal(levels, Save.UnlockedAllLevels);
        Assert.Equal(levels, !UIManager.Instance.levelSelector.GetComponentsInChildren<LevelSelectorBase>(true)[7].locked);
        Assert.Equal(_product != "dunkLevels", Save.RemoveAds);
        Assert.Equal(_product == "dunkVIP" ? 3 : 1, Game.CoinMultiplier);
        Assert.Equal(_product == "dunkVIP", Save.characters.Contains(vip));
        Assert.Equal(_product == "skinGold", Save.characters.Contains(4));

        Relaunch();
        Assert.Equal(levels, Save.UnlockedAllLevels);
        Assert.Equal(_product != "dunkLevels", Save.RemoveAds);
        Assert.Equal(_product == "dunkVIP" ? 3 : 1, Game.CoinMultiplier);
        Assert.Equal(_product == "dunkVIP", Save.characters.Contains(vip));
    }

    [Fact]
    public void LeaderboardsNeedASignInThatIsRetriedWhileOffline()
    {
        Environment.SetEnvironmentVariable("OFFLINE", "1");
        LaunchToMainMenu();
        Click("MainPage.OnLeaderboardsBtn");
        Assert.Equal("No Internet", Field<Text>(Find<InformationPopup>(), "title").text);
        Assert.True(Find<InformationPopup>().transform.GetChild(0).gameObject.activeSelf);
        Click("InformationPopup.OnOkBtn");

        Environment.SetEnvironmentVariable("OFFLINE", null);
        Host.Wait(5.1f);
        Click("MainPage.OnLeaderboardsBtn");
        Assert.True(Printed("[leaderboard] show"));
    }

    [Fact]
    public void EachModePostsToItsOwnBoard()
    {
        LaunchToMainMenu();
        Game.social.PostToLeaderboard(4, PlayerType.Default02, World.Normal);
        Game.social.PostToLeaderboard(5, PlayerType.ThreePointLimit, World.Normal);
        Game.social.PostToLeaderboard(6, PlayerType.WallToWall, World.Normal);
        Game.social.PostToLeaderboard(7, PlayerType.TimePlayer, World.Normal);
        Game.social.PostToLeaderboard(8, PlayerType.FlappyPlayer, World.Normal);
        Assert.Equal(5, Social.BestScore("longshot"));
        Assert.Equal(6, Social.BestScore("walltowall"));
        Assert.Equal(7, Social.BestScore("timelimit"));
        Assert.Equal(8, Social.BestScore("main"));
    }
}
