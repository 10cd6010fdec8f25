/*
 * Runs a timed offer to continue a game through a reward video. OpenPopup stores three callbacks,
 * starts a countdown of timerSeconds and shows the offer panel. Update drains the progress bar
 * and, once time runs out, calls the cancel callback and closes. The ok button plays a reward
 * video when one is available and pauses the countdown while it does. OnVideoClosed then either
 * shows the tap text and runs the continue callback, or flags the game manager and cancels. OnTap
 * runs the tap callback and closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ContinueCheckPopup : MenuPopup {

    [SerializeField] Image progressBar;
    [SerializeField] GameObject popupContainer;
    [SerializeField] GameObject backgroundContainer;
    [SerializeField] GameObject uiTapText;
    [SerializeField] Button okButton;

    OnOk onOkContinue;
    OnCancel onCancelContinue;
    OnOk onTap;
    float endTime;

    [SerializeField] float timerSeconds = 4;
    bool timerStarted;

    /// <summary>
    /// Reports whether backgroundContainer is active in the hierarchy.
    /// </summary>
    public bool isInContinue
    {
        get { return backgroundContainer.activeInHierarchy; }
    }

    bool IsActive
    {
        get { return popupContainer.activeInHierarchy; }
    }

    public void OpenPopup(OnOk _onOk, OnCancel _onCancel, OnOk _onTap)
    {
        onOkContinue = _onOk;
        onCancelContinue = _onCancel;
        onTap = _onTap;
        // Stores the absolute deadline, so Update only needs to compare it against Time.time.
        endTime = Time.time + timerSeconds;
        timerStarted = true;
        progressBar.fillAmount = 1;
        SwitchContent(false);
        Open();
    }

    void Update()
    {
        if (timerStarted)
        {
            if (Time.time <= endTime)
            {
                // With timerSeconds 4 and one second elapsed, the fill is (4 - 1) / 4 = 0.75.
                progressBar.fillAmount = (endTime - Time.time) / timerSeconds;
            }
            else
            {
                // CancelPopup reaches ClosePopup, which clears timerStarted, so this branch fires
                // only once per opening.
                CancelPopup();

                Debug.Log("Close din update");
            }
        }
    }

    public void CancelPopup()
    {
        if (onCancelContinue != null)
            onCancelContinue();
        // Closing also stops the countdown, so Update cannot cancel a second time.
        ClosePopup();
    }

    public void OnTap()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        if (onTap != null)
            onTap();

        ClosePopup();
    }

    /// <summary>
    /// Stops the countdown when a video is shown, so the timer cannot cancel while it plays; with no
    /// video the countdown goes on.
    /// </summary>
    public void OnOkButton()
    {
        if (GameManager.Instance.adsManager.IsRewardVideoAvailable)
        {
            timerStarted = false;
            GameManager.Instance.adsManager.ShowRewardBasedVideo(OnVideoClosed);
        }

        // Stopping before starting makes repeated taps restart the 4-second lock. Without it, an
        // earlier run could re-enable the button too soon.
        StopCoroutine("DisableButton");
        StartCoroutine("DisableButton");

        Analytics.CustomEvent("norsatra.ContinuePressed", new Dictionary<string, object>
        {
            { "CurrentScore", GameManager.Instance.ActualScore},
            { "BestScore", GameManager.Instance.BestScore}
        }
        );
    }

    /// <summary>
    /// Receives from the ads manager whether the video earned its reward.
    /// </summary>
    void OnVideoClosed(bool _success)
    {
        if (_success)
        {
            // Hides the offer panel and shows the tap text in its place.
            SwitchContent(true);
            OnYes();

            Analytics.CustomEvent("norsatra.ContinueRewarded", new Dictionary<string, object>
            {
                { "WasRewarded", true}
            }
            );
        }
        else
        {
            // On a failed video the game manager is flagged before the offer is cancelled.
            GameManager.Instance.watchContinuePopup = true;
            Analytics.CustomEvent("norsatra.ContinueRewarded", new Dictionary<string, object>
            {
                { "WasRewarded", false}
            }
            );
            CancelPopup();
        }
    }

    /// <summary>
    /// Falls back to Close when no continue callback is set. The countdown is already off here,
    /// because OnOkButton stopped it before showing the video.
    /// </summary>
    private void OnYes()
    {
        if (onOkContinue != null)
        {
            onOkContinue();
            Debug.Log("OnOkBtnCalled");
        }
        else
        {
            Close();
        }
    }

    public void ClosePopup()
    {
        timerStarted = false;
        Close();
    }

    void SwitchContent(bool _showText)
    {
        // false shows the offer panel and hides the tap text; true does the reverse.
        popupContainer.SetActive(!_showText);
        uiTapText.SetActive(_showText);
    }

    IEnumerator DisableButton()
    {
        okButton.interactable = false;
        // Keeps the ok button locked for four seconds.
        yield return new WaitForSeconds(4f);
        okButton.interactable = true;
    }
}
