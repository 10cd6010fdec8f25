using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Checks that the internet can be reached, silently or behind the fetch popup.
/// </summary>
public class NetworkAvailable : MonoBehaviour
{
    [SerializeField]
    private FetchPopup fetchPopup;
    [SerializeField]
    private float pingSeconds = 0.5f;

    public void SilentPingService(Action _onSuccess, Action _onFail = null)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            _onSuccess();
        }
        else if (_onFail != null)
        {
            _onFail();
        }
    }

    /// <summary>
    /// Shows the fetch popup while it checks, then runs the action or says there is no internet.
    /// </summary>
    public void PingService(Action _onSuccess)
    {
        fetchPopup.OpenPopup("Connecting", "Checking the internet connection", string.Empty, "Cancel", () =>
        {
            StartCoroutine(Ping(_onSuccess));
        }, null);
    }

    IEnumerator Ping(Action _onSuccess)
    {
        yield return new WaitForSeconds(pingSeconds);
        fetchPopup.ClosePopup();
        SilentPingService(_onSuccess, () =>
        {
            UIManager.Instance.OpenInformationPopup("No Internet", "Connect to the internet and try again", "OK");
        });
    }
}
