/*
 * Shows one page at a time out of an array indexed by page id, and hides the previous page before
 * showing the next. ChangePage pushes the page it leaves onto a history stack, except when going
 * to the main menu, which clears the stack. BackPage pops that stack without pushing, so it only
 * goes backward. The popups are opened through thin wrappers that pass along their texts and
 * callbacks. The static Instance is set in Awake, so it is null until that has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the pages (one per page id) and the popups; shows one page at a time and keeps the history
/// that BackPage walks.
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Page ids kept as ints. No ChangePage overload takes this enum, so callers cast it.
    /// </summary>
    public enum Pages
    {
        Game = 1,
        LevelSelector = 2,
        GameMode = 3,
        GiftPage = 10,
        WinAPrizePage = 13
    }

    public enum PageEnum
    {
        FINISHED_LEVEL_PAGE = 5,
        SHOP_PAGE = 6,
        SKIN_PAGE = 8
    }

    private static UIManager instance;
    public static UIManager Instance { get { return instance; } }

    /// <summary>
    /// Indexed by page id.
    /// </summary>
    [SerializeField]
    private AbstractMenuPage[] pages;
    [SerializeField]
    private ContinueCheckPopup continuePopup;
    [SerializeField]
    private ConfirmationPopup confirmationPopup;
    [SerializeField]
    private InformationPopup informationPopup;
    [SerializeField]
    private InvitePopup invitePopup;
    [SerializeField]
    private SoundPopup soundPopup;
    [SerializeField]
    private string ratePage = "market://details?id=com.norsatra.balls";

    public LevelSelectorPage levelSelector;
    public NextStarPopup nextStarPopup;

    /// <summary>
    /// Stays -1 until the first page opens; it is then the id of the page being shown.
    /// </summary>
    [HideInInspector]
    public int currentPageIndex = -1;
    [HideInInspector]
    public AbstractMenuPage currentPage;

    /// <summary>
    /// Ids of the pages left by ChangePage, newest on top. Example: from the main menu, opening
    /// SHOP_PAGE (6) pushes the main menu id, then SKIN_PAGE (8) pushes 6. BackPage then opens the
    /// shop, and a second BackPage opens the main menu.
    /// </summary>
    private Stack<int> history = new Stack<int>();

    void Awake()
    {
        instance = this;
    }

    public bool IsContinuePopupAvtive
    {
        get { return continuePopup.isInContinue; }
    }

    public void ChangePage(int _pageId)
    {
        // The main menu starts a new history, so Back never walks past it.
        if (_pageId == (int)ePageID.MainMenu)
        {
            history.Clear();
        }
        else if (currentPage != null)
        {
            // With no page shown yet, the first ChangePage pushes nothing. Changing to the page
            // already shown pushes its own id.
            history.Push(currentPageIndex);
        }
        OpenPage(_pageId);
    }

    public void ChangePage(MenuPages _page)
    {
        ChangePage((int)_page);
    }

    public void ChangePage(PageEnum _page)
    {
        ChangePage((int)_page);
    }

    /// <summary>
    /// Returns to the page shown before the current one.
    /// </summary>
    public void BackPage()
    {
        if (history.Count > 0)
        {
            // If the history is empty, nothing happens.
            OpenPage(history.Pop());
        }
    }

    private void OpenPage(int _pageId)
    {
        if (currentPage != null)
        {
            // The previous page is hidden first, so two pages never show at once. Reopening the
            // same page hides it and then shows it again.
            currentPage.Hide(null);
        }
        currentPageIndex = _pageId;
        // The id must be a valid index into pages, or the array access throws
        // IndexOutOfRangeException.
        currentPage = pages[_pageId];
        currentPage.Show();
    }

    public void OpenCheckpointContinuePopup(MenuPopup.OnOk _onContinue, MenuPopup.OnCancel _onGameOver, MenuPopup.OnOk _onTap)
    {
        continuePopup.OpenPopup(_onContinue, _onGameOver, _onTap);
    }

    /// <summary>
    /// A watched video unlocks the level through the callback.
    /// </summary>
    public void OpenUnlockLevelPopup(MenuPopup.OnOk _onUnlock)
    {
        confirmationPopup.OpenPopup("Unlock level", "Watch a video to unlock this level", "Watch", "Cancel", () =>
        {
            // The level unlocks only when the video reports success, but the popup closes in both
            // cases.
            GameManager.Instance.adsManager.ShowRewardBasedVideo((bool _success) =>
            {
                if (_success)
                {
                    _onUnlock();
                }
                confirmationPopup.ClosePopup();
            });
        }, null);
    }

    public void OpenRatePopup()
    {
        confirmationPopup.OpenPopup("Rate us", "Do you like the game? Rate it!", "Rate", "Later", () =>
        {
            Application.OpenURL(ratePage);
            // Marked as reviewed as soon as Rate is tapped; whether the store page actually opened
            // is not checked.
            GameManager.Instance.userData.Reviewed = true;
            confirmationPopup.ClosePopup();
        }, null);
    }

    public void OpenSoundPopup()
    {
        soundPopup.OpenPopup();
    }

    public void OpenInvitePopup()
    {
        invitePopup.Open();
    }

    public void OpenInformationPopup(string _title, string _info, string _okText)
    {
        // Uses no OK callback.
        OpenInformationPopup(_title, _info, _okText, null);
    }

    public void OpenInformationPopup(string _title, string _info, string _okText, MenuPopup.OnOk _onOk)
    {
        informationPopup.OpenPopup(_title, _info, _okText, _onOk);
    }
}
