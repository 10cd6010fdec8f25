using System;
using System.Collections.Generic;
using UnityEngine;

public enum World
{
    Normal
}

public enum PlayerVisuals
{
    OneBall
}

/// <summary>
/// One player object per type; the value indexes PlayerManager's player list.
/// </summary>
public enum PlayerType
{
    Default01,
    Default02,
    Default03,
    LimitPlayer,
    ThreePointLimit,
    TimePlayer,
    WallToWall,
    HoldPlayer,
    FlappyPlayer,
    SpinAround,
    Boomerang
}

public enum LdbIds
{
    Main,
    LongShot,
    WallToWall,
    TimeLimit
}

/// <summary>
/// Skin ids as the character picker knows them; the value is the index in PlayerManager.playerSkins.
/// </summary>
public enum PlayerSkins
{
    Default
}

/// <summary>
/// A level file name and the player type it is played with.
/// </summary>
[Serializable]
public class LevelsAndModes
{
    public string Level;
    public PlayerType PlayerType;
}

/// <summary>
/// Sprites and options the environment takes from the chosen skin.
/// </summary>
[Serializable]
public class EnvironmentSkin
{
    public Sprite BackgroundSkin;
    public Sprite[] MovableBgSkin = new Sprite[0];
    public Sprite[] WallsSkin = new Sprite[0];
    public Sprite[] ForegroundSkin = new Sprite[0];
    public bool AvailableVigniete;
    public bool WallsInFront;
    public RuntimeAnimatorController starUIController;
}

/// <summary>
/// One character: the ball's look, its store id and the environment it brings.
/// </summary>
[Serializable]
public class PlayerSkin
{
    public string name;
    public string storeId;
    public bool isVip;
    public Sprite ballSkin;
    public Texture deathTexture;
    [Header("Alpha 0 means no trail")]
    public Color trailColor;
    public Texture blueExplosionTexture;
    public Texture rimExplosionTexture;
    [Header("Alpha 0 means no gradient / default background")]
    public Color currentGradientColor;
    public Color currentSkinBgColor;
    public EnvironmentSkin environment;
}

/// <summary>
/// Skin indexes of one prize batch.
/// </summary>
[Serializable]
public class CharactersList
{
    public List<int> characters = new List<int>();
}

public enum ePageID
{
    MainMenu = 0,
    InGame = 1,
    LevelSelector = 2,
    SelectModeLevel = 3,
    MainTutorial = 7,
    MainStore = 8,
    MainAboutUs = 9
}

public enum MenuPages
{
    MAIN_MENU = 0,
    MAIN_GAME = 1,
    WIN = 5,
    GAME_OVER = 6,
    TUTORIAL = 7,
    CHARACHTERS = 8
}
