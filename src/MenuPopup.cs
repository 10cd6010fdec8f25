/*
 * Base class for popups. It stores ok and cancel callbacks that subclasses set. Open shows the
 * background and plays OpenAnim. Close cross-fades to CloseAnim and hides the background only
 * after the clip stops, or at once when no Animation is assigned. OnOkBtn runs the ok callback, or
 * closes when none is set. OnCancelBtn runs the cancel callback and then always closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuPopup : MonoBehaviour {

    [SerializeField] protected Animation anim;

    [SerializeField] GameObject background;

    public delegate void OnOk();
    public delegate void OnCancel();

    protected OnCancel onCancel;
    protected OnOk onOk;

    /// <summary>
    /// The cancel callback comes first, unlike the single-argument overload below, which sets only
    /// ok.
    /// </summary>
    protected void SetButtons(OnCancel _onCancel, OnOk _onOk)
    {
        onCancel = _onCancel;
        onOk = _onOk;
    }

    protected void ClearDelegates()
    {
        onOk = null;
        onCancel = null;
    }

    public void Open()
    {
        // A close still waiting for its clip must not hide the popup just opened.
        StopCoroutine("CloseAnimEnumerator");
        background.SetActive(true);
        if (anim != null)
        {
            anim.Play("OpenAnim");
        }
    }

    public void Close()
    {
        Debug.Log("Close popup");
        if (anim != null)
        {
            anim.CrossFade("CloseAnim");
            // Started by name so that Open can stop it by name.
            StartCoroutine("CloseAnimEnumerator");
        }
        else
        {
            background.SetActive(false);
        }
    }

    protected void SetButtons(OnOk _onOk)
    {
        onOk = _onOk;
    }

    public void OnOkBtn()
    {
        Debug.Log(onOk == null);
        if (onOk!=null)
        {
            // When a callback exists it owns closing; the popup stays open unless the callback
            // closes it.
            onOk();
            Debug.Log("OnOkBtnCalled");
        }
        else
        {
            Close();
        }
    }

    public void OnCancelBtn()
    {
        if (onCancel!=null)
        {
            onCancel();
        }

        // Repeats Close's steps without the log line.
        if (anim != null)
        {
            anim.CrossFade("CloseAnim");
            StartCoroutine("CloseAnimEnumerator");
        }
        else
        {
            background.SetActive(false);
        }
    }

    IEnumerator CloseAnimEnumerator()
    {
        // Waits frame by frame while any clip on anim is playing.
        while (anim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        background.SetActive(false);
    }
}
