/*
 * A single shared hub of Action fields: components subscribe and unsubscribe with += and -=, as
 * DefaultPlayer does in RegisterToEvents and UnregisterToEvents. Senders call the matching Send
 * method, which invokes every current subscriber in the order they were added. Because it is not a
 * MonoBehaviour, it exists apart from any scene object.
 */
using System;
using UnityEngine;

/// <summary>
/// Game-wide events. Made on first use, since scripts subscribe from Awake and Awake order is not
/// fixed. onGameStarted and onGameEnded are invoked directly by GameManager, so they start empty.
/// </summary>
public class EventManager
{
    private static EventManager instance;
    public static EventManager Instance
    {
        get
        {
            // The first read creates the instance and every later read returns that same object,
            // so all subscribers and senders share one set of delegates.
            if (instance == null)
            {
                instance = new EventManager();
            }
            return instance;
        }
    }

    public Action<PlayerManager> onPlayerCreated;
    public Action<LevelInfo, bool> onStartGame;
    /// <summary>
    /// The empty delegate means these two can be invoked with no null check even when nothing has
    /// subscribed.
    /// </summary>
    public Action onGameStarted = delegate { };
    public Action onGameEnded = delegate { };
    public Action onFinishLevel;
    public Action onPlayerDeath;
    /// <summary>
    /// Death with the index of the layer the player was climbing to.
    /// </summary>
    public Action<string> onPlayerDeathA;
    public Action<int> onPlayerCoin;
    public Action<bool> onPlayerPerfect;
    public Action onPlayerJump;
    public Action onPlayerHitWall;
    public Action<PlayerSkin> onChangeSkin;
    public Action<float> onTimePlayerTime;
    public Action onNoMoreTaps;
    public Action onUnderpass;
    public Action<bool> onThreePointLimit;
    public Action<Vector3, Texture> onRimExplode;
    public Action onBuyComplete;
    public Action<int> onKiipCurrencyReward;

    public void SendOnPlayerCreated(PlayerManager _playerManager)
    {
        // A delegate field with no subscribers is null, and invoking it would throw a
        // NullReferenceException, so each Send method checks first.
        if (onPlayerCreated != null) onPlayerCreated(_playerManager);
    }

    public void SendOnStartGameEvent(LevelInfo _levelInfo, bool _main)
    {
        if (onStartGame != null) onStartGame(_levelInfo, _main);
    }

    public void SendOnFinishLevel()
    {
        if (onFinishLevel != null) onFinishLevel();
    }

    public void SendPlayerDeathEvent()
    {
        if (onPlayerDeath != null) onPlayerDeath();
        // This runs after every onPlayerDeath handler. The next-layer lookup only happens when
        // something has subscribed to onPlayerDeathA, and its index is passed as text, for example
        // 3 becomes "3".
        if (onPlayerDeathA != null) onPlayerDeathA(GameManager.Instance.levelLoader.GetNextLayerByThePlayer().index.ToString());
    }

    public void SendPlayerCoinEvent(int _points)
    {
        if (onPlayerCoin != null) onPlayerCoin(_points);
    }

    public void SendPlayerPerfect(bool _isPerfect)
    {
        if (onPlayerPerfect != null) onPlayerPerfect(_isPerfect);
    }

    public void SendOnPlayerJumpEvent()
    {
        if (onPlayerJump != null) onPlayerJump();
    }

    public void SendOnPlayerHitWall()
    {
        // The handler registered by DefaultPlayer is virtual, so a FlappyPlayer reverses its
        // sideways drift, while other players re-enable scoring in ThreePointLimit.
        if (onPlayerHitWall != null) onPlayerHitWall();
    }

    public void SendOnChangeSkin(PlayerSkin _skin)
    {
        if (onChangeSkin != null) onChangeSkin(_skin);
    }

    public void SendTimePlayerTime(float _time)
    {
        if (onTimePlayerTime != null) onTimePlayerTime(_time);
    }

    public void SendOnNoMoreTaps()
    {
        if (onNoMoreTaps != null) onNoMoreTaps();
    }

    public void SendUnderpassEvent()
    {
        if (onUnderpass != null) onUnderpass();
    }

    public void SendOnThreePointLimit(bool _canScore)
    {
        if (onThreePointLimit != null) onThreePointLimit(_canScore);
    }

    public void SendOnRimExplode(Vector3 _position, Texture _texture)
    {
        if (onRimExplode != null) onRimExplode(_position, _texture);
    }

    public void SendOnBuyComplete()
    {
        if (onBuyComplete != null) onBuyComplete();
    }
}
