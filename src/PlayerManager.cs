using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one player object per PlayerType and the skins; puts the level's player in play with the
/// ball visual attached.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    public static bool isPlayerDead;

    /// <summary>
    /// Indexed by PlayerType.
    /// </summary>
    [SerializeField]
    private BasePlayer[] players;
    [SerializeField]
    private BaseVisualPlayer visual;
    /// <summary>
    /// Offset from the layer the player died at to where a continue puts it back.
    /// </summary>
    [SerializeField]
    private Vector3 checkpointOffset = new Vector3(0, -2.5f, 0);

    public List<PlayerSkin> playerSkins;

    [HideInInspector]
    public BasePlayer currentPlayer;
    [HideInInspector]
    public PlayerType currentPlayerType;
    /// <summary>
    /// Points of the current pass: 2 after a perfect pass, 1 after a rim touch.
    /// </summary>
    [HideInInspector]
    public int coinMultiplier = 1;

    private int skin;
    /// <summary>
    /// Applies the skin to the ball and tells the environment and pages.
    /// </summary>
    public int currentSkin
    {
        get { return skin; }
        set
        {
            skin = value;
            PlayerSkin _skin = playerSkins[skin];
            visual.ChangeSkin(_skin.ballSkin, _skin.deathTexture, _skin.trailColor);
            EventManager.Instance.SendOnChangeSkin(_skin);
        }
    }

    void Awake()
    {
        EventManager.Instance.onStartGame += OnStartGame;
        EventManager.Instance.onPlayerPerfect += OnPlayerPerfect;
    }

    void Start()
    {
        // Players are active until every Awake has run, so their bodies are found.
        foreach (BasePlayer _player in players)
        {
            _player.gameObject.SetActive(false);
        }
        EventManager.Instance.SendOnPlayerCreated(this);
        currentSkin = GameManager.Instance.userData.CurrentCharacter;
    }

    void OnPlayerPerfect(bool _isPerfect)
    {
        coinMultiplier = _isPerfect ? 2 : 1;
    }

    private void OnStartGame(LevelInfo _levelInfo, bool _main)
    {
        SelectPlayer(_levelInfo.currentGameplay);
        // A game start gives a live player, also to a type whose ActivatePlayer leaves the flag.
        isPlayerDead = false;
        currentPlayer.ActivatePlayer();
    }

    /// <summary>
    /// The main page shows the main level's player resting at the level start.
    /// </summary>
    public void AttachVisualFromMainPage(LevelInfo _levelInfo)
    {
        SelectPlayer(_levelInfo.currentGameplay);
        currentPlayer.EnterIdleState();
    }

    private void SelectPlayer(PlayerType _type)
    {
        if (currentPlayer != null)
        {
            currentPlayer.UnregisterToEvents();
            currentPlayer.DetachVisual();
            currentPlayer.DeactivatePlayer();
        }
        currentPlayerType = _type;
        currentPlayer = players[(int)_type];
        currentPlayer.AttachVisual(visual);
        currentPlayer.RegisterToEvents();
        currentPlayer.rb.velocity = Vector2.zero;
        currentPlayer.transform.position = GameManager.Instance.levelLoader.startPosition;
        GameManager.Instance.SetLevelTarget(currentPlayer.transform);
    }

    /// <summary>
    /// Continue: the player waits below the layer it died at until ExitIdleState.
    /// </summary>
    public void ResetPlayerFromCheckpoint()
    {
        LayerPrefab _layer = GameManager.Instance.deathLayer != null ? GameManager.Instance.deathLayer : GameManager.Instance.levelLoader.GetNextLayerByThePlayer();
        GameManager.Instance.deathLayer = null;
        isPlayerDead = false;
        currentPlayer.transform.position = new Vector3(0, _layer.transform.position.y, 0) + checkpointOffset;
        currentPlayer.EnterIdleState();
        GameManager.Instance.levelLoader.FollowTarget();
    }

    public void ExitIdleState()
    {
        currentPlayer.ExitIdleState();
    }

    /// <summary>
    /// The tutorial holds the player until the tutorial button is pressed.
    /// </summary>
    public void EnterTutorialMode()
    {
        currentPlayer.EnterIdleState();
    }

    public void ExitTutorialMode()
    {
        currentPlayer.ExitIdleState();
    }

    public int GetCurrentTries
    {
        get
        {
            LimitPlayer _limitPlayer = currentPlayer as LimitPlayer;
            return _limitPlayer != null ? _limitPlayer.currentTries : 0;
        }
    }

    public PlayerSkin GetPlayerSkin(int _index)
    {
        return playerSkins[_index];
    }

    public int GetVipCharacter()
    {
        return playerSkins.FindIndex(_skin => _skin.isVip);
    }

    public int GetSkinIdByStoreId(string _storeId)
    {
        return playerSkins.FindIndex(_skin => _skin.storeId == _storeId);
    }

    /// <summary>
    /// Skin indexes the player does not own yet.
    /// </summary>
    public List<int> GetLockedCharacters()
    {
        List<int> _locked = new List<int>();
        for (int i = 0; i < playerSkins.Count; i++)
        {
            if (!GameManager.Instance.userData.characters.Contains(i))
            {
                _locked.Add(i);
            }
        }
        return _locked;
    }
}
