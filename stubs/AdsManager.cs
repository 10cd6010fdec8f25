// Stand-in for the ad network wrapper (AdsManager): no ads, prints what would be shown; videos are available and report watched.
using System;
using System.Collections;

public class AdsManager : UnityEngine.MonoBehaviour
{
    // Set by a test to make every reward video report failure.
    public bool failVideos;
    // Set by a test to have no reward video to show.
    public bool noVideos;

    private bool bannerShown;

    public bool IsInterstitialAvailable { get { return true; } }
    public bool IsRewardVideoAvailable { get { return !noVideos; } }

    public void ShowBanner()
    {
        if (bannerShown) return;
        bannerShown = true;
        Console.Out.WriteLine("[ads] banner shown");
    }

    public void HideBanner()
    {
        if (!bannerShown) return;
        bannerShown = false;
        Console.Out.WriteLine("[ads] banner hidden");
    }

    public void ShowInterstitial() { Console.Out.WriteLine("[ads] interstitial"); }

    // The video plays over the next frame; the callback comes when it closes.
    public void ShowRewardBasedVideo(Action<bool> onVideoClosed)
    {
        StartCoroutine(PlayVideo(onVideoClosed));
    }

    private IEnumerator PlayVideo(Action<bool> onVideoClosed)
    {
        yield return null;
        Console.Out.WriteLine(failVideos ? "[ads] reward video failed" : "[ads] reward video watched");
        onVideoClosed?.Invoke(!failVideos);
    }
}
