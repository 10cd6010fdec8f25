/*
 * Single-button information dialog. OpenPopup fills the texts and stores the ok callback.
 * StartWaitAnim locks the button and cycles a dotted "Loading" label once per second. Either
 * ChangeText or ClosePopup ends that loop and unlocks the button. ChangeText also replaces the
 * button and info texts, so a caller can turn the waiting dialog into a result message without
 * reopening it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InformationPopup : MenuPopup
{
    [SerializeField] Text title;
    [SerializeField] Text info;
    [SerializeField] Text okText;
    [SerializeField] Button onBtn;

    bool waitAnimStarted;

    int dotsCounter;

    public void OpenPopup(string _title, string _info, string _okText, OnOk _onOk)
    {
        ClearDelegates();
        title.text = _title;
        info.text = _info;

        okText.text = _okText;

        // This overload sets only onOk; the ClearDelegates call above leaves onCancel null.
        SetButtons(_onOk);
        Open();
    }

    public void ClosePopup()
    {
        if (waitAnimStarted)
        {
            StopCoroutine("WaitAnim");
            waitAnimStarted = false;
            onBtn.interactable = true;
        }

        Close();
    }

    public void StartWaitAnim()
    {
        dotsCounter = 1;

        waitAnimStarted = true;

        onBtn.interactable = false;
        // Started by name, so the name-based stops in ChangeText and ClosePopup end it.
        StartCoroutine("WaitAnim");
    }

    IEnumerator WaitAnim()
    {
        // Besides the name-based stop, the loop also ends on its next tick once waitAnimStarted is
        // cleared.
        while (waitAnimStarted)
        {
            // Counter 1 gives "Loading.", 2 gives "Loading..", 3 gives "Loading...", and 4 wraps
            // back to one dot.
            if (dotsCounter % 3 == 0)
            {
                okText.text = "Loading...";
            }
            else if (dotsCounter % 3 == 2)
            {
                okText.text = "Loading..";
            }
            else
            {
                okText.text = "Loading.";
            }
            ++dotsCounter;
            yield return new WaitForSeconds(1f);
        }
    }

    public void ChangeText(string _btnText, string _infoText)
    {
        // Safe to call when no loop is running; the flag and button are reset either way.
        StopCoroutine("WaitAnim");
        waitAnimStarted = false;
        onBtn.interactable = true;
        okText.text = _btnText;
        info.text = _infoText;
    }

    public void PlaySound()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
    }
}
