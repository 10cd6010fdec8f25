/*
 * Switches the saved sound and music flags in user data, and shows each "off" marker only while
 * its flag is false. Opening the popup and each switch both end in Refresh, so the markers always
 * match the flags.
 */
using UnityEngine;

/// <summary>
/// Turns sound and music on and off; the choice is saved.
/// </summary>
public class SoundPopup : MenuPopup
{
    [SerializeField] GameObject soundOff;
    [SerializeField] GameObject musicOff;

    public void OpenPopup()
    {
        // Refresh runs before Open, so the popup never shows markers left over from an earlier
        // state.
        Refresh();
        Open();
    }

    public void OnSoundButton()
    {
        GameManager.Instance.userData.SoundOn = !GameManager.Instance.userData.SoundOn;
        GameManager.Instance.audioManager.PlayButtonSound();
        Refresh();
    }

    public void OnMusicButton()
    {
        GameManager.Instance.userData.MusicOn = !GameManager.Instance.userData.MusicOn;
        GameManager.Instance.audioManager.PlayButtonSound();
        Refresh();
    }

    void Refresh()
    {
        soundOff.SetActive(!GameManager.Instance.userData.SoundOn);
        musicOff.SetActive(!GameManager.Instance.userData.MusicOn);
    }
}
