/*
 * Builds the level selection screen for standard and extreme levels from the user's saved progress
 * and shows the share of finished levels as a fill bar and a percentage. SetupData marks each
 * pre-placed level entry as locked or finished and counts the entries; Show uses those counts for
 * the percentage. The unlock-all purchase reuses SetupData to refresh the entries after unlocking.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class LevelSelectorPage : AbstractMenuPage
{
    [SerializeField]
    private Transform standardLevels;
    [SerializeField]
    private Transform extremeLevels;

    [SerializeField]
    private Image percentageSprite;
    [SerializeField]
    private Text percentageText;

    [SerializeField]
    private RectTransform layout;
    [SerializeField]
    private Button btn;

    private int totalStandardLevels;
    private int totalExtremeLevels;

    private bool firstTime = true;

    public void Start()
    {
        SetupData();
        firstTime = true;
    }

    /// <summary>
    /// Child entries are numbered from 1 in hierarchy order. An entry is locked when its number
    /// exceeds the unlocked level: with CurrentUnlockedLevel 3, entries 1 to 3 are open and 4
    /// onward are locked. Each list is checked separately against its own finished list.
    /// </summary>
    public void SetupData()
    {

        List<int> standardFinishedLevels = GameManager.Instance.userData.levelFinished;

        int currentUnlockedNormal = GameManager.Instance.userData.CurrentUnlockedLevel;

        List<int> extremeFinishedLevels = GameManager.Instance.userData.extremeLevelFinished;

        int currentUnlockedExtreme = GameManager.Instance.userData.UnlockedExtremeLevel;

        int currentLevel = 1;
        foreach (Transform childLevel in standardLevels)
        {
            bool locked = currentLevel > currentUnlockedNormal;
            childLevel.GetComponent<LevelSelectorBase>().Init(locked, currentLevel, standardFinishedLevels.Contains(currentLevel));
            currentLevel++;
        }

        totalStandardLevels = standardLevels.childCount;

        currentLevel = 1;
        foreach (Transform childLevel in extremeLevels)
        {
            bool locked = currentLevel > currentUnlockedExtreme;
            childLevel.GetComponent<LevelSelectorBase>().Init(locked, currentLevel, extremeFinishedLevels.Contains(currentLevel));
            currentLevel++;
        }

        totalExtremeLevels = extremeLevels.childCount;

        if (GameManager.Instance.userData.UnlockedAllLevels)
        {
            btn.gameObject.SetActive(false);
        }
    }


    public override void Show()
    {
        base.Show();

        // Finished counts from both lists over all entries, truncated to a whole percent: 12
        // standard plus 3 extreme finished out of 40 plus 20 entries gives 15 / 60 = 0.25, shown
        // as 25%.
        float percentage = (GameManager.Instance.userData.levelFinished.Count + GameManager.Instance.userData.extremeLevelFinished.Count) / ((float)totalStandardLevels + totalExtremeLevels);

        SetPercentage((int)(percentage * 100));

        if (firstTime)
        {
            StartCoroutine(FirstTime());
        }

        GameManager.Instance.adsManager.HideBanner();

    }

    public void UnlockAll()
    {
        btn.interactable = true;
        GameManager.Instance.userData.UnlockAllLevels();

        btn.gameObject.SetActive(false);
        SetupData();

    }

    /// <summary>
    /// Purchase success unlocks everything, then keeps the button non-interactable for 4 seconds.
    /// </summary>
    public void OnIapBtnPressed(Product _prod)
    {
        UnlockAll();
        StartCoroutine("DisableButton");
    }

    IEnumerator DisableButton()
    {
        btn.interactable = false;
        yield return new WaitForSeconds(4f);
        btn.interactable = true;
    }

    public void OnPurchaseFailed(Product _prod, PurchaseFailureReason _reason)
    {
        Debug.Log("Purchase failed " + _prod + "Reason " + _reason);
        btn.interactable = true;
    }

    public void HomePage()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.BackPage();
    }

    private void SetPercentage(int _perc)
    {
        percentageSprite.fillAmount = _perc / 100f;
        percentageText.text = _perc + "%";
    }

    /// <summary>
    /// Only on the first Show, turns the layout on, off and on again across two end-of-frame waits.
    /// </summary>
    private IEnumerator FirstTime()
    {
        layout.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        layout.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        layout.gameObject.SetActive(true);
        firstTime = false;
    }
}
