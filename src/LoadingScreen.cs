/*
 * Shows a countdown at startup and, once it runs out, moves to the main menu and initializes
 * audio. The wait is the longer first-time value when TotalLogin is 1. Update shows the remaining
 * seconds rounded, e.g. 3.6 left displays 4.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : AbstractMenuPage
{

    public Text uiCounter;

    public int timeToWaitFirstTimeForIos4s = 10;
    public int timeToWaitForIos4s = 6;

    public int timeToWaitFirstTimeForIos5 = 10;
    public int timeToWaitForIos5 = 6;

    public int timeToWaitFirstTimeForAbove = 8;
    public int timeToWaitForAbove = 4;

    private int TimeToWait;
    private float timer;
    private bool start;

    public override void Show()
    {
        base.Show();

        TimeToWait = GameManager.Instance.userData.TotalLogin == 1 ? timeToWaitFirstTimeForAbove : timeToWaitForAbove;

        start = true;
        timer = TimeToWait + Time.time;
    }

    void Update()
    {
        if (start && Time.time >= timer)
        {
            UIManager.Instance.ChangePage((int)ePageID.MainMenu);
            GameManager.Instance.audioManager.InitAudioManager();
            start = false;
        }
        else
        {
            uiCounter.text = Mathf.Round(timer - Time.time).ToString();
        }
    }
}
