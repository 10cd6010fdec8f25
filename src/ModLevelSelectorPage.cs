/*
 * Lists the levels of the mode chosen in GameManager.currentPageLevel by making one prefab entry
 * per level name. Show rebuilds the list only when that selection changes, and returns to the main
 * menu if there is none.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ModLevelSelectorPage : AbstractMenuPage
{

    [SerializeField]
    private LevelSelectorMode uiLevelPrefab;

    [SerializeField]
    private RectTransform levelsContainer;

    private LevelParameters currentLevel;

    private List<LevelSelectorMode> instantiatedObject =new List<LevelSelectorMode>();

    /// <summary>
    /// Destroys the old entries, then numbers the new ones from 1. An entry is locked when its
    /// number exceeds currentUnlockedLevel: with 2 unlocked, entries 1 and 2 are open. Each entry
    /// is passed to the previous one through SetLockLevel, chaining neighbours in order.
    /// </summary>
    private void Init(string[] _levels, LevelInformation _info, PlayerVisuals _playerVisual, PlayerType _playerType, World _world)
    {
        Clear();

        int levelCount = 1;
        foreach (string level in _levels)
        {
            LevelSelectorMode instanceLevel = Instantiate(uiLevelPrefab);
            instanceLevel.transform.SetParent(levelsContainer, false);
            bool locked = _info.currentUnlockedLevel < levelCount;
            instanceLevel.Init(locked, _info.finishedLevels.Contains(levelCount), levelCount, level, _playerVisual, _playerType, _world, _info.topToBottom);

            if (instantiatedObject.Count > 0)
            {
                instantiatedObject[instantiatedObject.Count - 1].SetLockLevel(instanceLevel);
            }
            instantiatedObject.Add(instanceLevel);


            levelCount++;
        }
    }

    private void Clear()
    {
        foreach (LevelSelectorMode mode in instantiatedObject)
        {
            Destroy(mode.gameObject);
        }

        instantiatedObject.Clear();
    }

    public override void Show()
    {
        base.Show();

        // Scrolls the list back to the top on every Show, even when the entries are reused.
        levelsContainer.anchoredPosition = new Vector2(levelsContainer.anchoredPosition.x, 0f);

        if (GameManager.Instance.currentPageLevel != null)
        {
            container.SetActive(true);
            // Compares references, so reopening the same mode keeps the existing entries and their
            // state instead of rebuilding them.
            if (currentLevel != GameManager.Instance.currentPageLevel)
            {
                currentLevel = GameManager.Instance.currentPageLevel;

                Init(currentLevel.levels, currentLevel.levelInfo, currentLevel.playerVisual, currentLevel.playerType, currentLevel.world);
            }
        }
        else
        {
            UIManager.Instance.ChangePage((int)ePageID.MainMenu);
        }
    }

    public void OnHomePage()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.BackPage();
    }




}
