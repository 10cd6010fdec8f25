using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Lays a level out from Resources/Levels/&lt;name&gt;: one layer a line, each line the x of that
/// layer's basket and, if given, its angle (180 turns it over for a player that climbs through
/// it), layers stacked upward. The camera follows the target up; falling below the view
/// is death, and passing the last basket of a level that is not endless finishes it. Endless levels
/// repeat their lines for as long as the target climbs.
/// </summary>
public class LevelLoader : MonoBehaviour
{
    [SerializeField]
    private LayerPrefab layerPrefab;
    [SerializeField]
    private Transform layersContainer;
    [SerializeField]
    private Camera mainCamera;
    [SerializeField]
    private float firstLayerY = 2f;
    [SerializeField]
    private float layerDistance = 4f;
    /// <summary>
    /// Endless levels keep this much level laid out above the camera.
    /// </summary>
    [SerializeField]
    private float layAhead = 12f;
    /// <summary>
    /// Where the camera sits above the target once it follows it.
    /// </summary>
    [SerializeField]
    private float cameraOffset = 2f;

    public Vector3 startPosition = new Vector3(1.2f, -2.55f, 0);

    [HideInInspector]
    public Transform target;

    private List<LayerPrefab> layers = new List<LayerPrefab>();
    private string[] lines = new string[0];
    private int nextLine;
    private bool finished;

    public void LoadLevel(string _level, bool _topToBottom = true)
    {
        Clear();
        lines = Resources.Load<TextAsset>("Levels/" + _level).text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        if (!_topToBottom)
        {
            Array.Reverse(lines);
        }
        while (nextLine < lines.Length)
        {
            AddLayer();
        }
        mainCamera.transform.position = new Vector3(0, 0, mainCamera.transform.position.z);
    }

    public void Clear()
    {
        foreach (LayerPrefab _layer in layers)
        {
            _layer.gameObject.SetActive(false);
            Destroy(_layer.gameObject);
        }
        layers.Clear();
        nextLine = 0;
        finished = false;
    }

    private void AddLayer()
    {
        LayerPrefab _layer = Instantiate(layerPrefab, layersContainer);
        _layer.index = layers.Count;
        string[] _values = lines[nextLine % lines.Length].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float _x = float.Parse(_values[0], CultureInfo.InvariantCulture);
        _layer.transform.position = new Vector3(_x, firstLayerY + layerDistance * layers.Count, 0);
        _layer.transform.rotation = Quaternion.Euler(0, 0, _values.Length > 1 ? float.Parse(_values[1], CultureInfo.InvariantCulture) : 0);
        _layer.gameObject.SetActive(true);
        layers.Add(_layer);
        nextLine++;
    }

    /// <summary>
    /// The first layer whose basket the player has not passed yet.
    /// </summary>
    public LayerPrefab GetNextLayerByThePlayer()
    {
        foreach (LayerPrefab _layer in layers)
        {
            if (!_layer.Passed)
            {
                return _layer;
            }
        }
        return layers[layers.Count - 1];
    }

    /// <summary>
    /// Puts the camera back on the target, e.g. after a continue moved the player down.
    /// </summary>
    public void FollowTarget()
    {
        mainCamera.transform.position = new Vector3(0, target.position.y + cameraOffset, mainCamera.transform.position.z);
    }

    void Update()
    {
        LevelInfo _level = GameManager.Instance.currentLevel;
        bool _endless = _level == null || _level.isendless;
        if (target == null || layers.Count == 0)
        {
            return;
        }
        while (_endless && layers[layers.Count - 1].transform.position.y < mainCamera.transform.position.y + layAhead)
        {
            AddLayer();
        }
        if (!_endless && !finished && layers[layers.Count - 1].Passed)
        {
            finished = true;
            EventManager.Instance.SendOnFinishLevel();
        }
    }

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        Vector3 _cam = mainCamera.transform.position;
        if (target.position.y + cameraOffset > _cam.y)
        {
            mainCamera.transform.position = new Vector3(_cam.x, target.position.y + cameraOffset, _cam.z);
        }
        if (!PlayerManager.isPlayerDead && target.position.y < mainCamera.ViewportToWorldPoint(Vector3.zero).y)
        {
            PlayerManager.isPlayerDead = true;
            EventManager.Instance.SendPlayerDeathEvent();
        }
    }
}
