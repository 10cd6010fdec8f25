/*
 * Shows a two-button confirmation dialog on top of MenuPopup. OpenPopup fills the four texts,
 * stores both callbacks and opens the popup. StartWaitAnim can then lock both buttons and cycle a
 * dotted "Wait" label once per second. ClosePopup stops that loop and unlocks the buttons before
 * closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationPopup : MenuPopup {
    [SerializeField] Text title;
    [SerializeField] Text info;
    [SerializeField] Text okText;
    [SerializeField] Text cancelText;
    [SerializeField] Button okBtn;
    [SerializeField] Button cancelBtn;

    bool waitAnimStarted;

    int dotsCounter;

    public void OpenPopup(string _title, string _info, string _okText, string _cancelText, OnOk _onOk, OnCancel _onCancel)
    {
        ClearDelegates();
        title.text = _title;
        info.text = _info;

        okText.text = _okText;
        cancelText.text = _cancelText;

        // The base overload takes the cancel callback first and the ok callback second, so the
        // arguments are passed in that order.
        SetButtons(_onCancel, _onOk);
        Open();
    }

    public void ClosePopup()
    {
        if (waitAnimStarted)
        {
            // The coroutine was started by name, so it can be stopped by the same name.
            StopCoroutine("WaitAnim");
            waitAnimStarted = false;
            okBtn.interactable = true;
            cancelBtn.interactable = true;
        }

        Close();
    }

    public void StartWaitAnim()
    {
        // Starts at 1 so the first tick shows one dot.
        dotsCounter = 1;

        waitAnimStarted = true;

        okBtn.interactable = false;
        cancelBtn.interactable = false;
        StartCoroutine("WaitAnim");
    }

    IEnumerator WaitAnim()
    {
        // Never ends on its own; only ClosePopup's name-based stop ends it.
        while (true)
        {
            // Counter 1 gives "Wait.", 2 gives "Wait..", 3 gives "Wait...", and 4 wraps back to
            // one dot.
            if(dotsCounter % 3 == 0)
            {
                okText.text = "Wait...";
            }
            else if(dotsCounter % 3 == 2)
            {
                okText.text = "Wait..";
            }
            else
            {
                okText.text = "Wait.";
            }
            ++dotsCounter;
            yield return new WaitForSeconds(1f);
        }       
    }

    public void PlaySound()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
    }
}
