using UnityEngine;

/// <summary>
/// Background music and sound effects; the user's sound and music choices mute the two sources.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource musicSource;
    [SerializeField]
    private AudioSource soundSource;
    [SerializeField]
    private AudioClip buttonSound;
    [SerializeField]
    private AudioClip perfectShotSound;
    [SerializeField]
    private AudioClip[] backgroundMusic;

    public bool IsSoundStopedByUser
    {
        get { return soundSource.mute; }
        set { soundSource.mute = value; }
    }

    public bool IsMusicStopedByUser
    {
        get { return musicSource.mute; }
        set { musicSource.mute = value; }
    }

    /// <summary>
    /// Starts the saved music track once loading is over.
    /// </summary>
    public void InitAudioManager()
    {
        ChangeBackgroundMusic(GameManager.Instance.userData.MusicTrack);
    }

    public void ChangeBackgroundMusic(int _track)
    {
        GameManager.Instance.userData.MusicTrack = _track;
        musicSource.clip = backgroundMusic[_track];
        musicSource.loop = true;
        musicSource.Play();
    }

    public void PlayButtonSound()
    {
        soundSource.PlayOneShot(buttonSound);
    }

    public void PlayPerfectShot()
    {
        soundSource.PlayOneShot(perfectShotSound);
    }
}
