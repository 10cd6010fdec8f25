/*
 * Opens a loading-style popup. OpenPopup sets the title and info and keeps only the cancel
 * callback. It runs the ok callback at once instead of waiting for a button press, then opens the
 * popup. StartIdleAnim plays the IdlePopup clip when an Animation is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FetchPopup : MenuPopup
{
    [SerializeField] Text title;
    [SerializeField] Text info;

    public void OpenPopup(string _title, string _info, string _okText, string _cancelText, OnOk _onOk, OnCancel _onCancel)
    {
        ClearDelegates();
        title.text = _title;
        info.text = _info;

        // Passing null as ok means OnOkBtn on this popup simply closes it.
        SetButtons(_onCancel, null);
        // The callback is invoked here, before Open, so _onOk must not be null.
        _onOk();
        Open();
    }

    public void ClosePopup()
    {
        Close();
    }

    public void PlaySound()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
    }

    public void StartIdleAnim()
    {
        if (anim != null)
        {
            anim.Play("IdlePopup");
        }
    }

    IEnumerator OnIdleAnimation()
    {
        while (anim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("ASDASDSAD");
    }
}
