/*
 * Assembles the whole game scene in code and is called once by Host.Launch before the first frame.
 * Build makes the camera with its side walls, the managers, the level template, one player per
 * PlayerType, the environment tiles and the effects, then hands over to BuildUI for the popups and
 * the sixteen pages. Small factories (Go, Add, Page, Popup, Label, Tiles, Player, LevelButtons)
 * create objects, and Set writes each serialized field by reflection, so a field name that no
 * longer matches throws instead of leaving a null. Creation order matters wherever one object
 * needs a reference to another, and the skin list from Skins is shared by the player manager,
 * cohorts and character page.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene that the Unity editor would hold: every manager, page, popup, label,
/// player, level button, mode card, skin, cohort and environment tile, with blank art. Serialized
/// fields are wired by name, as the inspector would.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Instance fields of any visibility, so private inspector fields are reachable; static fields
    /// are never matched.
    /// </summary>
    static readonly BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Sets a serialized field, public or private, declared on the type or a base type.
    /// </summary>
    public static void Set(object _target, string _field, object _value)
    {
        // Walks from the runtime type up the base chain, asking each level only for the fields it
        // declares. Reflection does not return a base class's private fields through a derived
        // type, so this walk is what lets inherited private fields, such as a page's container, be
        // set. The most derived declaration is found first and wins.
        for (Type t = _target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(_field, Fields | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(_target, _value);
                return;
            }
        }
        // No level declared the field, so Build stops here at once. A mistyped or renamed field
        // name therefore shows up as an exception rather than as a component left unwired.
        throw new MissingFieldException(_target.GetType().Name, _field);
    }

    static GameObject Go(string _name, Transform _parent, bool _active = true)
    {
        GameObject go = new GameObject(_name);
        if (_parent != null)
        {
            // Passing false keeps the new object's local position at zero, so it sits at its
            // parent's origin and any localPosition set later is relative to that parent.
            go.transform.SetParent(_parent, false);
        }
        // Activity is set after parenting. An object made inactive here keeps its components but
        // stays hidden until game code switches it on, and every child added under it is inactive
        // in the hierarchy as well.
        go.SetActive(_active);
        return go;
    }

    static T Add<T>(string _name, Transform _parent, bool _active = true) where T : Component
    {
        // Each call makes a fresh object carrying just this one component besides its Transform.
        return Go(_name, _parent, _active).AddComponent<T>();
    }

    static Text Txt(string _name, Transform _parent)
    {
        return Add<Text>(_name, _parent);
    }

    static Animation Anim(string _name, Transform _parent, params string[] _clips)
    {
        Animation anim = Add<Animation>(_name, _parent);
        foreach (string clip in _clips)
        {
            // Each clip is registered under its own name with a 0.5 second length, so code that
            // plays a clip by name finds it; the clips carry no curves.
            anim.AddClip(new AnimationClip { name = clip, length = 0.5f }, clip);
        }
        return anim;
    }

    static Sprite Art(string _name)
    {
        // A blank sprite carrying only a name, enough for code that assigns sprites or reads their
        // names.
        return new Sprite { name = _name };
    }

    static Sprite[] Arts(string _name, int _count)
    {
        // Numbering starts at zero: Arts("FireWall", 3) gives FireWall0, FireWall1 and FireWall2.
        Sprite[] sprites = new Sprite[_count];
        for (int i = 0; i < _count; i++)
        {
            sprites[i] = Art(_name + i);
        }
        return sprites;
    }

    /// <summary>
    /// A page: the component on an active object, its content in an inactive container.
    /// </summary>
    static T Page<T>(string _name, Transform _parent, out Transform _content) where T : AbstractMenuPage
    {
        T page = Add<T>(_name, _parent);
        // The container starts inactive, so the page's content stays hidden until the page shows
        // it. The page component itself sits on an active object, which FindObjectsOfType, as used
        // by Host.Click, can find.
        GameObject container = Go("Container", page.transform, false);
        Set(page, "container", container);
        _content = container.transform;
        return page;
    }

    static T Popup<T>(string _name, Transform _parent, out Transform _content) where T : MenuPopup
    {
        T popup = Add<T>(_name, _parent);
        // Background is the popup's first child and starts inactive. Host.State treats a popup as
        // open when child 0 is active, so that check depends on this object being created first.
        // All popup content goes under it, because it is returned as _content.
        GameObject background = Go("Background", popup.transform, false);
        Set(popup, "background", background);
        _content = background.transform;
        return popup;
    }

    static T Label<T>(string _name, Transform _parent, int _priority) where T : GameOverLabel
    {
        // Labels start inactive. Callers pass priorities from 0 to 9, which the label keeps in
        // PriorityLevel.
        T label = Add<T>(_name, _parent, false);
        label.PriorityLevel = _priority;
        Set(label, "uiText", Txt("Text", label.transform));
        Set(label, "uiBackgroundImage", Add<Image>("Background", label.transform));
        label.anim = label.gameObject.AddComponent<Animation>();
        // Both clip names are registered on the label's own Animation, so either one can be played
        // by name.
        label.anim.AddClip(new AnimationClip { name = "LabelAnimation", length = 0.3f }, "LabelAnimation");
        label.anim.AddClip(new AnimationClip { name = "LabelAnimationDelayed", length = 0.6f }, "LabelAnimationDelayed");
        return label;
    }

    static Button Btn(string _name, Transform _parent)
    {
        return Add<Button>(_name, _parent);
    }

    public static List<PlayerSkin> Skins()
    {
        // Seven skins. Index 0 is Classic and the last is VIP, and several fields below are chosen
        // by index so that the set covers each variant.
        string[] names = { "Classic", "Fire", "Ice", "Neon", "Gold", "Galaxy", "VIP" };
        List<PlayerSkin> skins = new List<PlayerSkin>();
        for (int i = 0; i < names.Length; i++)
        {
            // By index: even skins (Classic, Ice, Gold, VIP) get three foreground sprites and no
            // vignette, odd ones get no foreground but a vignette. Indices 0, 3 and 6 (Classic,
            // Neon, VIP) put the walls in front, and only Gold (4) has a background sprite.
            EnvironmentSkin environment = new EnvironmentSkin
            {
                WallsSkin = Arts(names[i] + "Wall", 3),
                MovableBgSkin = Arts(names[i] + "Bg", 2),
                ForegroundSkin = i % 2 == 0 ? Arts(names[i] + "Front", 3) : new Sprite[0],
                AvailableVigniete = i % 2 == 1,
                WallsInFront = i % 3 == 0,
                starUIController = new RuntimeAnimatorController { name = names[i] + "Stars" },
                BackgroundSkin = i == 4 ? Art("GoldBackground") : null
            };
            // Store ids: Classic gets an empty id, VIP gets its own id, and the rest take "skin"
            // plus the name, so Fire becomes skinFire. Only Ice has a transparent trail color,
            // only Neon sets a gradient color and only Galaxy a background color; the other skins
            // leave those colors all zero.
            skins.Add(new PlayerSkin
            {
                name = names[i],
                storeId = i == 0 ? string.Empty : (i == names.Length - 1 ? "dunkVIP" : "skin" + names[i]),
                isVip = i == names.Length - 1,
                ballSkin = Art(names[i] + "Ball"),
                deathTexture = new Texture { name = names[i] + "Death" },
                trailColor = i == 2 ? new Color(0, 0, 0, 0) : new Color(1, 0.5f, 0.2f, 1),
                blueExplosionTexture = new Texture { name = names[i] + "Blue" },
                rimExplosionTexture = new Texture { name = names[i] + "Rim" },
                currentGradientColor = i == 3 ? new Color(0.2f, 0.1f, 0.6f, 1) : new Color(0, 0, 0, 0),
                currentSkinBgColor = i == 5 ? new Color(0.1f, 0.1f, 0.2f, 1) : new Color(0, 0, 0, 0),
                environment = environment
            });
        }
        return skins;
    }

    /// <summary>
    /// Every cohort plays endless1. Only the id, name, player type, vibration flag and skin differ,
    /// and the one swish flag drives both the cohort swish and the swish flash.
    /// </summary>
    static DesignModesInfo Cohort(int _id, string _name, PlayerType _type, bool _vibration, bool _swish, PlayerSkin _skin)
    {
        return new DesignModesInfo
        {
            designModeId = _id,
            cohortName = _name,
            gameplay = new LevelsAndModes { Level = "endless1", PlayerType = _type },
            skin = _skin,
            useVibration = _vibration,
            useCohortSwish = _swish,
            useFlashOnSwish = _swish
        };
    }

    /// <summary>
    /// Builds the whole scene; Awake and OnEnable run once it is complete, as when Unity loads it.
    /// </summary>
    public static void Build()
    {
        // Must come before any object is created and is matched by EndScene at the end of Build.
        // EndScene is reached only if no Set call threw on the way.
        EngineHost.BeginScene();
        // Skins are made first because the player manager, the cohorts and the character page all
        // take this same list.
        List<PlayerSkin> skins = Skins();

        // Camera with the solid side walls that follow it.
        Camera cam = Add<Camera>("Main Camera", null);
        // The MainCamera tag lets code that looks the main camera up by tag find this one.
        cam.tag = "MainCamera";
        cam.orthographic = true;
        cam.orthographicSize = 5;
        cam.aspect = 9f / 16f;
        cam.transform.position = new Vector3(0, 0, -10);
        // Half the visible width: 5 × 9/16 = 2.8125 units. The wall centres then sit at ±3.3125,
        // and with a width of one unit each inner face lies exactly on a screen edge.
        float halfWidth = cam.orthographicSize * cam.aspect;
        foreach (int side in new[] { -1, 1 })
        {
            GameObject wall = Go(side < 0 ? "LeftWall" : "RightWall", cam.transform);
            // A local z of 10 cancels the camera's −10 and puts the walls on z = 0, where the
            // other objects are created. As children of the camera, they move with it.
            wall.transform.localPosition = new Vector3(side * (halfWidth + 0.5f), 0, 10);
            // Thirty units tall, three times the ten-unit view height (twice the orthographic
            // size), so the walls cover the view above and below.
            wall.AddComponent<BoxCollider2D>().size = new Vector2(1, 30);
            wall.AddComponent<SideWall>();
        }

        // Managers.
        GameManager gameManager = Add<GameManager>("GameManager", null);
        UIManager ui = Add<UIManager>("UIManager", null);
        AudioManager audio = Add<AudioManager>("AudioManager", null);
        // Music and sound get separate AudioSources as children, so each can be driven on its own.
        Set(audio, "musicSource", Add<AudioSource>("Music", audio.transform));
        Set(audio, "soundSource", Add<AudioSource>("Sound", audio.transform));
        Set(audio, "buttonSound", new AudioClip { name = "button" });
        Set(audio, "perfectShotSound", new AudioClip { name = "perfect" });
        Set(audio, "backgroundMusic", new[] { new AudioClip { name = "music0" }, new AudioClip { name = "music1" } });
        AdsManager ads = Add<AdsManager>("AdsManager", null);
        NetworkAvailable network = Add<NetworkAvailable>("Network", null);
        SocialManager social = Add<SocialManager>("SocialManager", null);
        Set(social, "androidMain", "main");
        Set(social, "androidLongShot", "longshot");
        Set(social, "androidWallToWall", "walltowall");
        Set(social, "androidTimeLimit", "timelimit");

        // Level: the layer template with its basket and rims.
        GameObject prefabs = Go("Prefabs", null, false);
        LayerPrefab layer = Add<LayerPrefab>("Layer", prefabs.transform);
        BasketScript basket = Add<BasketScript>("Basket", layer.transform);
        // The basket's own collider is a 0.9 × 0.4 trigger, apart from the two solid rim
        // colliders, so a ball passing through it is detected without being bounced.
        BoxCollider2D net = basket.gameObject.AddComponent<BoxCollider2D>();
        net.isTrigger = true;
        net.size = new Vector2(0.9f, 0.4f);
        Animation rim = Anim("Rim", basket.transform, "RimAnimation");
        foreach (int side in new[] { -1, 1 })
        {
            // Both rim edges are children of the Rim animation object, so animating the rim moves
            // them together. Each edge keeps a reference back to its basket.
            BasketRim edge = Add<BasketRim>(side < 0 ? "RimLeft" : "RimRight", rim.transform);
            edge.transform.localPosition = new Vector3(side * 0.55f, 0.1f, 0);
            edge.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
            Set(edge, "basket", basket);
        }
        // collider and basket are assigned directly; the other fields go through Set.
        basket.collider = net;
        Set(basket, "anim", Anim("BasketAnim", basket.transform, "BasketPass"));
        Set(basket, "ObjectsToAnimate", new[] { rim });
        Set(basket, "ObjectsToHide", new GameObject[0]);
        layer.basket = basket;

        LevelLoader loader = Add<LevelLoader>("LevelLoader", null);
        Set(loader, "layerPrefab", layer);
        // The layers container is an active scene root, unlike the template's inactive one.
        Set(loader, "layersContainer", Go("Layers", null).transform);
        Set(loader, "mainCamera", cam);

        // Players: one object per PlayerType, sharing the ball visual.
        PlayerManager playerManager = Add<PlayerManager>("PlayerManager", null);
        // There is one shared visual: the player manager holds this Ball as visual for all the
        // players, rather than one per player.
        Ball ball = Add<Ball>("BallVisual", null);
        SpriteRenderer ballRenderer = Add<SpriteRenderer>("Ball", ball.transform);
        // The death effect starts inactive, and its renderer is added on the same object.
        ParticleSystem dieFx = Add<ParticleSystem>("DieFx", ball.transform, false);
        Set(ball, "ball", ballRenderer.gameObject);
        Set(ball, "ballRenderer", ballRenderer);
        Set(ball, "dieFx", dieFx);
        Set(ball, "dieFxRenderer", dieFx.gameObject.AddComponent<ParticleSystemRenderer>());
        Set(ball, "anim", ball.gameObject.AddComponent<Animation>());
        // RespawnBall is added to the Animation that was just stored in anim, since GetComponent
        // returns that same component.
        ball.GetComponent<Animation>().AddClip(new AnimationClip { name = "RespawnBall", length = 0.3f }, "RespawnBall");
        Set(ball, "trail", Add<TrailRenderer>("Trail", ball.transform));
        // One slot per PlayerType value, filled by casting the index, so slot i holds the player
        // made for enum value i.
        BasePlayer[] players = new BasePlayer[Enum.GetValues(typeof(PlayerType)).Length];
        for (int i = 0; i < players.Length; i++)
        {
            players[i] = Player((PlayerType)i);
        }
        Set(playerManager, "players", players);
        Set(playerManager, "visual", ball);
        playerManager.playerSkins = skins;

        // Environment: walls, foreground and background tiles that recycle around the camera.
        EnvironmentManager environment = Add<EnvironmentManager>("Environment", null);
        environment.mainCam = cam;
        GameObject walls = Go("Walls", environment.transform);
        GameObject foreground = Go("Foreground", environment.transform);
        GameObject background = Go("BackgroundTiles", environment.transform);
        // Walls and background tiles get no follow target. Only the two foreground sets are
        // PercentageMovement tiles, which Tiles ties to the camera at 0.2.
        environment.leftWalls = Tiles<InGameEnvironmentBase>("LeftWall", walls.transform, 4, null);
        environment.rightWalls = Tiles<InGameEnvironmentBase>("RightWall", walls.transform, 4, null);
        environment.LeftForeGroundWalls = Tiles<PercentageMovement>("LeftFront", foreground.transform, 4, cam.transform);
        environment.RightForeGroundWalls = Tiles<PercentageMovement>("RightFront", foreground.transform, 4, cam.transform);
        environment.BackgroundTiles = Tiles<InGameEnvironmentBase>("BgTile", background.transform, 4, null);
        // Values stay within 0 to 2 for the walls and 0 to 1 for the background. Each skin from
        // Skins has three wall sprites and two moving-background sprites.
        environment.LeftRandomNumbers = new[] { 0, 1, 2, 1 };
        environment.RightRandomNumbers = new[] { 2, 0, 1, 0 };
        environment.BackgroundRandomNumbers = new[] { 0, 1 };
        Set(environment, "wallsContainer", walls);
        Set(environment, "foregroundContainer", foreground);
        Set(environment, "backgroundTilesContainer", background);
        // The moving background component sits on the same object as the background tiles
        // container.
        Set(environment, "moovingBg", background.AddComponent<MoovingBg>());
        Set(environment, "BackgroundImage", Add<SpriteRenderer>("BackgroundImage", environment.transform));
        Set(environment, "Vigniete", Go("Vignette", environment.transform));
        GameObject gradient = Go("Gradient", environment.transform);
        // The gradient object gets an empty mesh in a MeshFilter next to GradientBackground, and
        // two sprite renderers for its top and bottom.
        gradient.AddComponent<MeshFilter>().mesh = new Mesh();
        gradient.AddComponent<GradientBackground>();
        Set(environment, "gradientContainer", gradient);
        Set(environment, "gradientSpriters", new[] { Add<SpriteRenderer>("GradientTop", gradient.transform), Add<SpriteRenderer>("GradientBottom", gradient.transform) });

        BasketExplosion explosion = Add<BasketExplosion>("BasketExplosion", null);
        // The explosion's particle object starts inactive, and its renderer is the one stored in
        // particleRender.
        ParticleSystem explodeFx = Add<ParticleSystem>("Particles", explosion.transform, false);
        Set(explosion, "explodeParticle", explodeFx);
        Set(explosion, "particleRender", explodeFx.gameObject.AddComponent<ParticleSystemRenderer>());
        Set(explosion, "defaultExplosionTex", new Texture { name = "paint" });

        // Game settings, cohorts and managers.
        gameManager.defaultSettings = Cohort(-1, "default", PlayerType.Default01, true, false, skins[0]);
        gameManager.cohortList = new List<DesignModesInfo>
        {
            Cohort(0, "classic", PlayerType.Default01, true, false, skins[0]),
            Cohort(1, "swish", PlayerType.Default02, false, true, skins[0]),
            Cohort(2, "high", PlayerType.Default03, true, true, skins[0])
        };
        // The endless list has one entry, the default settings' gameplay: level endless1 with
        // Default01.
        gameManager.endlessListNames = new List<LevelsAndModes> { gameManager.defaultSettings.gameplay };
        gameManager.social = social;
        gameManager.adsManager = ads;
        gameManager.network = network;
        gameManager.levelLoader = loader;
        Set(gameManager, "environment", environment);
        gameManager.audioManager = audio;
        gameManager.playerManager = playerManager;
        // The stars particle system is a child of GameManager and is created active.
        gameManager.starsParticle = Add<ParticleSystem>("Stars", gameManager.transform);

        FPSCounter fps = Add<FPSCounter>("FPSCounter", null);
        Set(fps, "countText", Txt("Fps", fps.transform));

        // The UI comes last because it wires the fetch popup into the network object and purchase
        // listeners into the game manager, so both have to exist already.
        BuildUI(ui, skins, gameManager, network);
        EngineHost.EndScene();
    }

    static T[] Tiles<T>(string _name, Transform _parent, int _count, Transform _target) where T : InGameEnvironmentBase
    {
        // Names run from Name0 upwards; Build always asks for four. Each tile gets its own
        // SpriteRenderer in spriteRenderer.
        T[] tiles = new T[_count];
        for (int i = 0; i < _count; i++)
        {
            tiles[i] = Add<T>(_name + i, _parent);
            Set(tiles[i], "spriteRenderer", tiles[i].gameObject.AddComponent<SpriteRenderer>());
            // Only PercentageMovement tiles take the follow target and the 0.2 percentage; for any
            // other tile type, _target goes unused.
            PercentageMovement moving = tiles[i] as PercentageMovement;
            if (moving != null)
            {
                moving.percentage = 0.2f;
                moving.target = _target;
            }
        }
        return tiles;
    }

    static BasePlayer Player(PlayerType _type)
    {
        // Each player has its own root object tagged ball, with a Rigidbody2D and a 0.5 square
        // collider added before the player component.
        GameObject go = Go("Player" + _type, null);
        go.tag = "ball";
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        // Any type without its own case, such as Default01, Default02, Default03 or
        // ThreePointLimit, falls to the default and gets a DefaultPlayer.
        switch (_type)
        {
            case PlayerType.LimitPlayer:
                LimitPlayer limit = go.AddComponent<LimitPlayer>();
                limit.pushForce = 12.7f; limit.ingameGravityScale = 1.5f; limit.degree = 2f;
                return limit;
            case PlayerType.TimePlayer:
                TimePlayer time = go.AddComponent<TimePlayer>();
                time.pushForce = 12.7f; time.ingameGravityScale = 1.5f; time.degree = 2f;
                return time;
            case PlayerType.WallToWall:
                WallToWall wallToWall = go.AddComponent<WallToWall>();
                wallToWall.pushForce = 12.7f; wallToWall.ingameGravityScale = 1.5f; wallToWall.degree = 2f;
                return wallToWall;
            case PlayerType.HoldPlayer:
                HoldPlayer hold = go.AddComponent<HoldPlayer>();
                // Hold uses a push force of 50 together with maxMupltiplier 0.254, unlike the 12.7
                // the tap-style players share.
                hold.pushForce = 50f; hold.maxMupltiplier = 0.254f; hold.ingameGravityScale = 1.5f; hold.degree = 2f;
                return hold;
            case PlayerType.FlappyPlayer:
                FlappyPlayer flappy = go.AddComponent<FlappyPlayer>();
                // Flappy sets a push force of 7 and gravity but no degree.
                flappy.pushForce = 7f; flappy.ingameGravityScale = 1.5f;
                return flappy;
            case PlayerType.SpinAround:
                SpinAround spin = go.AddComponent<SpinAround>();
                // SpinAround's speeds are set by name through Set. Its body gets gravity scale 0,
                // so it does not fall on its own.
                Set(spin, "moveSpeed", 2f);
                Set(spin, "holdSpinSpeed", 90f);
                Set(spin, "releaseSpinSpeed", 180f);
                go.GetComponent<Rigidbody2D>().gravityScale = 0;
                return spin;
            case PlayerType.Boomerang:
                Boomerang boomerang = go.AddComponent<Boomerang>();
                // Boomerang adds a rotate speed of 360 and sets no degree.
                boomerang.pushForce = 9f; boomerang.rotateSpeed = 360f; boomerang.ingameGravityScale = 1.5f;
                return boomerang;
            default:
                DefaultPlayer player = go.AddComponent<DefaultPlayer>();
                player.pushForce = 12.7f;
                player.ingameGravityScale = 1.5f;
                player.degree = 2f;
                return player;
        }
    }

    static void BuildUI(UIManager _ui, List<PlayerSkin> _skins, GameManager _gameManager, NetworkAvailable _network)
    {
        Transform root = _ui.transform;
        Transform c;
        // Sixteen slots, all filled below. The numbers in the section comments are the slot
        // indices, and the array goes to UIManager.pages at the end.
        AbstractMenuPage[] pages = new AbstractMenuPage[16];

        // Popups.
        ContinueCheckPopup continuePopup = Popup<ContinueCheckPopup>("ContinuePopup", root, out c);
        // The continue popup's backgroundContainer is the very Background object Popup made. Its
        // tap text starts hidden.
        Set(continuePopup, "backgroundContainer", c.gameObject);
        Set(continuePopup, "progressBar", Add<Image>("Progress", c));
        Set(continuePopup, "popupContainer", Go("Offer", c));
        Set(continuePopup, "uiTapText", Go("TapText", c, false));
        Set(continuePopup, "okButton", Btn("Ok", c));
        ConfirmationPopup confirmation = Popup<ConfirmationPopup>("ConfirmationPopup", root, out c);
        Set(confirmation, "title", Txt("Title", c));
        Set(confirmation, "info", Txt("Info", c));
        Set(confirmation, "okText", Txt("OkText", c));
        Set(confirmation, "cancelText", Txt("CancelText", c));
        Set(confirmation, "okBtn", Btn("Ok", c));
        Set(confirmation, "cancelBtn", Btn("Cancel", c));
        InformationPopup information = Popup<InformationPopup>("InformationPopup", root, out c);
        Set(information, "title", Txt("Title", c));
        Set(information, "info", Txt("Info", c));
        Set(information, "okText", Txt("OkText", c));
        Set(information, "onBtn", Btn("Ok", c));
        // InvitePopup gets no fields; it is made so that the UI manager can hold it.
        InvitePopup invite = Popup<InvitePopup>("InvitePopup", root, out c);
        SoundPopup sound = Popup<SoundPopup>("SoundPopup", root, out c);
        Set(sound, "soundOff", Go("SoundOff", c));
        Set(sound, "musicOff", Go("MusicOff", c));
        NextStarPopup nextStar = Popup<NextStarPopup>("NextStarPopup", root, out c);
        // Three stars, each with separate inactive and active images that the star component
        // switches between.
        UIStar[] stars = new UIStar[3];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Add<UIStar>("Star" + i, c);
            Set(stars[i], "inactiveStar", Add<Image>("Inactive", stars[i].transform));
            Set(stars[i], "activeStar", Add<Image>("Active", stars[i].transform));
        }
        Set(nextStar, "stars", stars);
        Set(nextStar, "uiScore", Txt("Score", c));
        Set(nextStar, "uiNextStar", Txt("Next", c));
        FetchPopup fetch = Popup<FetchPopup>("FetchPopup", root, out c);
        Set(fetch, "title", Txt("Title", c));
        Set(fetch, "info", Txt("Info", c));
        // The fetch popup is handed to the network object, not to the UI manager.
        Set(_network, "fetchPopup", fetch);

        // 0 main menu.
        MainPage main = Page<MainPage>("MainPage", root, out c);
        // The three menu buttons each carry a Highlight clip.
        Set(main, "levelSelectorAnim", Anim("LevelsButton", c, "Highlight"));
        Set(main, "levelSelectorModeAnim", Anim("ModesButton", c, "Highlight"));
        Set(main, "storeBtnAnim", Anim("StoreButton", c, "Highlight"));
        Set(main, "shareButton", Go("ShareButton", c));
        Set(main, "bestScoreUI", Txt("BestScore", c));
        // The developer's debug panel is off, as in a release build, unless DEBUG_PANEL=1.
        Set(main, "activateDebug", Environment.GetEnvironmentVariable("DEBUG_PANEL") == "1");
        Set(main, "debugButton", Go("DebugButton", c));
        GameObject debugPanel = Go("DebugPanel", c, false);
        Set(main, "debugPanel", debugPanel);
        Set(main, "r", Add<InputField>("R", debugPanel.transform));
        Set(main, "g", Add<InputField>("G", debugPanel.transform));
        Set(main, "b", Add<InputField>("B", debugPanel.transform));
        pages[0] = main;

        // 1 in game.
        InGamePage inGame = Page<InGamePage>("InGamePage", root, out c);
        Set(inGame, "currentTimeScore", Txt("TimeScore", c));
        Set(inGame, "best", Anim("Best", c, "BestScoreStart", "BestScoreIdle"));
        Set(inGame, "tutorial", Go("Tutorial", c, false));
        Set(inGame, "tutBtn", Go("TutorialButton", c, false));
        Set(inGame, "pausePage", Go("PausePage", c, false));
        Set(inGame, "uiCoins", Txt("Coins", c));
        Set(inGame, "starAnimator", Add<Animator>("Stars", c));
        Set(inGame, "flappyPerfect", Anim("FlappyPerfect", c, "FlappyPerfect"));
        Set(inGame, "audioSource", Add<AudioSource>("Audio", c));
        Set(inGame, "noMoreTaps", Anim("NoMoreTaps", c, "NoMoreTaps"));
        Set(inGame, "noMoreTime", Anim("NoMoreTime", c, "NoMoreTime"));
        Set(inGame, "wallToWallArrow", Go("Arrow", c));
        Set(inGame, "reversePass", Anim("ReversePass", c, "ReversePass"));
        Set(inGame, "timeProgress", Add<Image>("TimeProgress", c));
        Set(inGame, "timePrgressBg", Go("TimeProgressBg", c));
        Set(inGame, "newBestScoreColor", new Color(1, 0.8f, 0, 1));
        Set(inGame, "newBestScoreShadowColor", new Color(0.5f, 0.3f, 0, 1));
        Set(inGame, "colorForTimeUnder", Color.red);
        Set(inGame, "underWhatPercent", 0.3f);
        Set(inGame, "bestScoreSounds", new[] { new AudioClip { name = "best" } });
        // The cohort and normal sets each get a hidden score text with a black shadow, plus
        // perfect and score animations. Field names are built from the set name, and the score
        // field is spelled two ways: cohortCurrentScore and normalCurretScore.
        foreach (string set in new[] { "cohort", "normal" })
        {
            Text score = Txt(set + "Score", c);
            score.gameObject.SetActive(false);
            score.gameObject.AddComponent<Shadow>().effectColor = Color.black;
            Set(inGame, set == "cohort" ? "cohortCurrentScore" : "normalCurretScore", score);
            // Each perfect animation holds all four clips, both plain and cohort variants.
            Set(inGame, set + "Perfect", Anim(set + "Perfect", c, "PerfectShotStart", "PerfectShotIdle", "CohortPerfectShotStart", "CohortPerfectShotIdle"));
            Set(inGame, set + "ScoreAnim", Anim(set + "ScoreAnim", c, "Score"));
        }
        pages[1] = inGame;

        // 2 level selector: eight standard levels and three extreme ones, each unlocking the next.
        LevelSelectorPage levels = Page<LevelSelectorPage>("LevelSelectorPage", root, out c);
        Transform standard = Go("Standard", c).transform;
        Transform extreme = Go("Extreme", c).transform;
        // Every standard button uses Default01, while the extreme buttons take their types in list
        // order.
        LevelButtons<LevelSelectorStandard>("level", standard, 8, new PlayerType[] { PlayerType.Default01 });
        LevelButtons<LevelSelectorExtreme>("extreme", extreme, 3, new[] { PlayerType.Default02, PlayerType.SpinAround, PlayerType.Boomerang });
        Set(levels, "standardLevels", standard);
        Set(levels, "extremeLevels", extreme);
        Set(levels, "percentageSprite", Add<Image>("Percentage", c));
        Set(levels, "percentageText", Txt("PercentageText", c));
        Set(levels, "layout", Add<RectTransform>("Layout", c));
        Button unlockAll = Btn("UnlockAll", c);
        // The unlock-all IAPButton reports success and failure straight to the level selector
        // page.
        IAPButton unlockAllIap = unlockAll.gameObject.AddComponent<IAPButton>();
        unlockAllIap.productId = "dunkLevels";
        unlockAllIap.onPurchaseComplete.AddListener(levels.OnIapBtnPressed);
        unlockAllIap.onPurchaseFailed.AddListener(levels.OnPurchaseFailed);
        Set(levels, "btn", unlockAll);
        pages[2] = levels;
        _ui.levelSelector = levels;

        // 3 game modes: a card per mode that UserData keeps.
        SimplePage modes = Page<SimplePage>("GameModesPage", root, out c);
        // Nine mode cards, one per listed type. PlayerType values not in this list, such as
        // SpinAround or Boomerang, get no card.
        PlayerType[] modeTypes = { PlayerType.Default01, PlayerType.Default02, PlayerType.Default03, PlayerType.LimitPlayer, PlayerType.ThreePointLimit, PlayerType.TimePlayer, PlayerType.WallToWall, PlayerType.HoldPlayer, PlayerType.FlappyPlayer };
        foreach (PlayerType type in modeTypes)
        {
            ModData card = Add<ModData>("Mode" + type, c);
            card.playerType = type;
            card.world = World.Normal;
            card.playerVisual = PlayerVisuals.OneBall;
            card.endlessLevel = "endless1";
            card.levels = new[] { "level1", "level2", "level3" };
            // Every card gets four texts and six marker objects under its own transform, named
            // after the field each one fills.
            foreach (string field in new[] { "uiLevelCurrent", "uiLevelMax", "uiEndlessCurrent", "uiEndlessNext" })
            {
                Set(card, field, Txt(field, card.transform));
            }
            Set(card, "progressBar", Add<Image>("Progress", card.transform));
            foreach (string field in new[] { "modeFinished", "endlessModeFinished", "uiZeroStar", "uiFirstStar", "uiSecondStar", "uiThirdStar" })
            {
                Set(card, field, Go(field, card.transform));
            }
            // Star limits rise 3, 6, 10 and are the same for every card.
            Set(card, "firstStarLimit", 3);
            Set(card, "secondStarLimit", 6);
            Set(card, "thirdStarLimit", 10);
        }
        pages[3] = modes;

        // 4 mode levels, built from the template.
        ModLevelSelectorPage modeLevels = Page<ModLevelSelectorPage>("ModLevelSelectorPage", root, out c);
        Set(modeLevels, "levelsContainer", Add<RectTransform>("Levels", c));
        // The mode level template sits under its own inactive Prefabs root, like the layer
        // template, and reaches the page only as uiLevelPrefab.
        LevelSelectorMode modeButton = Add<LevelSelectorMode>("ModeLevel", Go("Prefabs", null, false).transform);
        LevelButtonParts(modeButton);
        Set(modeButton, "uiLevel", Txt("Level", modeButton.transform));
        Set(modeButton, "uiUnlockedLevel", Txt("UnlockedLevel", modeButton.transform));
        Set(modeButton, "uiDone", Go("Done", modeButton.transform, false));
        Set(modeButton, "continueThreshold", 2);
        Set(modeLevels, "uiLevelPrefab", modeButton);
        pages[4] = modeLevels;

        // 5 win and 6 game over, with their labels.
        WinPage win = Page<WinPage>("WinPage", root, out c);
        Text winCoins = Txt("Coins", c);
        Set(win, "uiCoins", winCoins);
        Set(win, "labeledContainer", Go("Labels", c));
        // The score animation lives on the content container and drives the same Coins text the
        // page holds as uiCoins.
        win.scoreAnim = c.gameObject.AddComponent<ScoreAnimation>();
        Set(win.scoreAnim, "uiText", winCoins);
        // The prize page is created here, ahead of its slot, because the win-a-prize labels need
        // it. Its content is filled in section 13 through prizeContent.
        WinAPrizePage prize = Page<WinAPrizePage>("WinAPrizePage", root, out Transform prizeContent);
        GOWinAPrizeLabel winPrize = Label<GOWinAPrizeLabel>("WinAPrize", c, 1);
        winPrize.winAPrizePage = prize;
        win.labels = new List<GameOverLabel>
        {
            Label<GoRatesUsWinLabel>("RateUs", c, 2),
            Label<GOInviteFriendsWinLabel>("InviteFriends", c, 3),
            Label<GOTryLevelsWinLabel>("TryLevels", c, 3),
            Label<GOTryModesWinLabel>("TryModes", c, 3),
            Label<GoTryNewGameWinLabel>("TryNewGame", c, 4),
            winPrize
        };
        pages[5] = win;

        // The gift page is likewise made early, for the free gift label. Its content is filled in
        // section 10 through giftContent.
        GiftPage gift = Page<GiftPage>("GiftPage", root, out Transform giftContent);
        GameOverPage gameOver = Page<GameOverPage>("GameOverPage", root, out c);
        Set(gameOver, "uiScore", Txt("Score", c));
        Set(gameOver, "uiBest", Txt("Best", c));
        Set(gameOver, "uiCoins", Txt("Coins", c));
        // Earned and UntilNext are kept only in their own page fields and are left out of the
        // labels list below.
        GOEarnedLabel earned = Label<GOEarnedLabel>("Earned", c, 9);
        Set(earned, "uiScore", Txt("Earned", earned.transform));
        Set(gameOver, "earnedLabel", earned);
        GOUntilNextLabel untilNext = Label<GOUntilNextLabel>("UntilNext", c, 9);
        Set(untilNext, "uiScore", Txt("UntilNext", untilNext.transform));
        Set(gameOver, "untilNextLabel", untilNext);
        GOFreeStarsLabel freeStars = Label<GOFreeStarsLabel>("FreeStars", c, 1);
        freeStars.gameOverPage = gameOver;
        Set(freeStars, "btnRef", Btn("Button", freeStars.transform));
        GOSkipLevelLabel skip = Label<GOSkipLevelLabel>("SkipLevel", c, 0);
        Set(skip, "btnRef", Btn("Button", skip.transform));
        GOFreeGiftLabel freeGift = Label<GOFreeGiftLabel>("FreeGift", c, 1);
        freeGift.gameOverPage = gameOver;
        freeGift.giftPage = gift;
        GOGiftTimerLabel giftTimer = Label<GOGiftTimerLabel>("GiftTimer", c, 3);
        Set(giftTimer, "counterText", Txt("Counter", giftTimer.transform));
        Set(giftTimer, "freeGift", freeGift);
        Set(giftTimer, "GameOverPage", gameOver);
        // A second win-a-prize label, for the game over page, pointing at the same prize page.
        GOWinAPrizeLabel loseprize = Label<GOWinAPrizeLabel>("WinAPrize", c, 1);
        loseprize.winAPrizePage = prize;
        GOBuyCharacterLabel buy = Label<GOBuyCharacterLabel>("BuyCharacter", c, 1);
        Set(buy, "characterImage", Add<Image>("Character", buy.transform));
        IAPButton buyIap = Add<IAPButton>("Buy", buy.transform);
        // The buy label's IAPButton reports purchase success and failure to the label itself.
        buyIap.onPurchaseComplete.AddListener(buy.OnIapButtonSuccess);
        buyIap.onPurchaseFailed.AddListener(buy.OnIapBtnFailed);
        Set(buy, "iapBtn", buyIap);
        Set(buy, "playBtn", Btn("Play", buy.transform));
        buy.charactersIds = new List<int> { 1, 2, 3, 4, 5 };
        gameOver.labels = new List<GameOverLabel>
        {
            skip, freeStars, freeGift, loseprize, buy,
            Label<GORateUsLabel>("RateUs", c, 2),
            Label<GOInviteFrindsLabel>("InviteFriends", c, 2),
            Label<GOTryLevelsLabel>("TryLevels", c, 2),
            Label<GOTryModesLabel>("TryModes", c, 2),
            Label<GOTryOurNewGame>("TryOurNewGame", c, 2),
            giftTimer,
            Label<GOBoosterLabel>("Booster", c, 4)
        };
        pages[6] = gameOver;

        // 7 tutorial.
        TutorialPage tutorial = Page<TutorialPage>("TutorialPage", root, out c);
        Set(tutorial, "currentScore", Txt("Score", c));
        Set(tutorial, "uiCoins", Txt("Coins", c));
        Set(tutorial, "firstPage", Go("FirstPage", c));
        Set(tutorial, "losePage", Go("LosePage", c, false));
        Set(tutorial, "winPage", Go("WinPage", c, false));
        Set(tutorial, "starAnimator", Add<Animator>("Stars", c));
        Set(tutorial, "gameOver", gameOver);
        pages[7] = tutorial;

        // 8 characters.
        CharacterSelectPage characters = Page<CharacterSelectPage>("CharacterSelectPage", root, out c);
        // One character entry per skin, which makes seven with the list from Skins.
        UICharacter[] entries = new UICharacter[_skins.Count];
        for (int i = 0; i < entries.Length; i++)
        {
            entries[i] = Add<UICharacter>("Character" + i, c);
            Set(entries[i], "img", Add<Image>("Image", entries[i].transform));
            Set(entries[i], "bgImg", Add<Image>("Background", entries[i].transform));
        }
        Set(characters, "characters", entries);
        IAPButton skinIap = Add<IAPButton>("Buy", c);
        // The skin purchase button reports to the game manager rather than to the character page.
        skinIap.onPurchaseComplete.AddListener(_gameManager.OnPurchaseCompleted);
        skinIap.onPurchaseFailed.AddListener(_gameManager.OnIapBtnFailed);
        Set(characters, "buyButton", skinIap);
        Set(characters, "characterName", Txt("Name", c));
        pages[8] = characters;

        // 9 about us.
        AboutUsPage about = Page<AboutUsPage>("AboutUsPage", root, out c);
        about.newsletterLink = "https://studio.example/newsletter";
        about.checkGamesLink = "https://studio.example/games";
        about.feedbackLink = "mailto:feedback@studio.example";
        pages[9] = about;

        // 10 gift.
        c = giftContent;
        Text giftCoins = Txt("Coins", c);
        Set(gift, "uiCoins", giftCoins);
        gift.scoreAnim = c.gameObject.AddComponent<ScoreAnimation>();
        Set(gift.scoreAnim, "uiText", giftCoins);
        Set(gift, "closedGift", Go("ClosedGift", c));
        GameObject openedGift = Go("OpenedGift", c, false);
        Set(gift, "openedGift", openedGift);
        // The double gift label is given the gift page plus its own until-next and earned labels,
        // separate from the game over page's ones.
        GODoubleGiftLabel doubleGift = Label<GODoubleGiftLabel>("DoubleGift", c, 1);
        Set(doubleGift, "giftPage", gift);
        GOUntilNextLabel giftUntilNext = Label<GOUntilNextLabel>("UntilNext", c, 9);
        Set(giftUntilNext, "uiScore", Txt("UntilNext", giftUntilNext.transform));
        Set(doubleGift, "untilNext", giftUntilNext);
        // The earned label is part of the opened gift: it shows what the double gift gave.
        GOEarnedLabel giftEarned = Label<GOEarnedLabel>("Earned", openedGift.transform, 9);
        // Label creates it inactive. Turning it on lets it show whenever the opened gift, which
        // starts inactive, is shown.
        giftEarned.gameObject.SetActive(true);
        Set(giftEarned, "uiScore", Txt("Earned", giftEarned.transform));
        Set(doubleGift, "earnedLabel", giftEarned);
        Set(doubleGift, "btnRef", Btn("Button", doubleGift.transform));
        Set(gift, "doubleGiftLabel", doubleGift);
        pages[10] = gift;

        // Slots 11 and 12 are bare pages holding only their empty container, and the c returned
        // for them is not used.
        pages[11] = Page<SimplePage>("AllLevelsDonePage", root, out c);
        pages[12] = Page<SimplePage>("AllModeLevelsDonePage", root, out c);

        // 13 win a prize.
        c = prizeContent;
        // c now points at the prize page's container from its early creation.
        Set(prize, "coinsToUnlockText", Txt("Cost", c));
        Set(prize, "firstPage", Go("FirstPage", c));
        Set(prize, "secondPage", Go("SecondPage", c, false));
        Set(prize, "headerCoin", Txt("Coins", c));
        Set(prize, "leftAnimBall", Add<Image>("Ball", c));
        Set(prize, "characterName", Txt("Name", c));
        Set(prize, "animGo", Go("Anim", c));
        Set(prize, "anim", Add<Animator>("Spin", c));
        Set(prize, "openePrizeAnim", Anim("Open", c, "Open"));
        Set(prize, "giftParticle", new[] { Add<ParticleSystem>("Confetti", c) });
        Set(prize, "winButton", Go("WinButton", c));
        // Two batches of two character ids each.
        prize.batches = new[] { new CharactersList { characters = new List<int> { 1, 2 } }, new CharactersList { characters = new List<int> { 3, 4 } } };
        pages[13] = prize;

        pages[14] = Page<WebPage>("WebPage", root, out c);
        LoadingScreen loading = Page<LoadingScreen>("LoadingPage", root, out c);
        // The loading screen's counter is assigned directly.
        loading.uiCounter = Txt("Counter", c);
        pages[15] = loading;

        // Pages and popups are handed to the UI manager only once every one of them exists.
        Set(_ui, "pages", pages);
        Set(_ui, "continuePopup", continuePopup);
        Set(_ui, "confirmationPopup", confirmation);
        Set(_ui, "informationPopup", information);
        Set(_ui, "invitePopup", invite);
        Set(_ui, "soundPopup", sound);
        _ui.nextStarPopup = nextStar;
    }

    static void LevelButtonParts(LevelSelectorBase _button)
    {
        // Parts shared by every level button: Locked starts active, while Unlocked and Done start
        // hidden, so a new button shows as locked.
        Transform t = _button.transform;
        GameObject locked = Go("Locked", t);
        Set(_button, "uiLockedGO", locked);
        Set(_button, "uiUnlockedGO", Go("Unlocked", t, false));
        Set(_button, "uiLevelDoneGO", Go("Done", t, false));
        // The lock marks are part of the locked visual.
        Set(_button, "uiLockImage", Go("Lock", locked.transform));
        // The unlockable mark starts hidden inside the locked visual.
        Set(_button, "uiUnlockableImage", Go("Unlockable", locked.transform, false));
        // The unlock clip is added to the button's own Animation, so the button can play it by
        // name.
        _button.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = "UnlockedLevelAnimation", length = 0.5f }, "UnlockedLevelAnimation");
    }

    /// <summary>
    /// Level buttons named prefix1, prefix2, …, each unlocking the next; the files are
    /// Resources/Levels/prefixN.
    /// </summary>
    static void LevelButtons<T>(string _prefix, Transform _parent, int _count, PlayerType[] _types) where T : LevelSelectorBase
    {
        // previous carries the last button made, so each button points its unlockLevel at the
        // next. The last one points nowhere.
        T previous = null;
        // Counting from 1 gives names prefix1 to prefixN, matching the level files.
        for (int i = 1; i <= _count; i++)
        {
            T button = Add<T>(_prefix + i, _parent);
            LevelButtonParts(button);
            Set(button, "level", _prefix + i);
            Set(button, "world", World.Normal);
            Set(button, "PlayerVisual", PlayerVisuals.OneBall);
            // Types repeat in order. With the three extreme types, extreme1 gets Default02,
            // extreme2 SpinAround and extreme3 Boomerang, and a one-entry list gives every button
            // the same type.
            Set(button, "playerType", _types[(i - 1) % _types.Length]);
            Set(button, "continueThreshold", 2);
            if (previous != null)
            {
                Set(previous, "unlockLevel", button);
            }
            previous = button;
        }
    }
}
