/*
 * Shares an invite through one button handler per channel, each playing the button sound first.
 * Facebook goes through the SDK's mobile app invite with fixed link and image URIs. Email, SMS,
 * WhatsApp and Viber open a URL scheme that carries inviteLink as the message text. The Telegram
 * handler sends a fixed text instead of inviteLink.
 */
using UnityEngine;
using Facebook.Unity;

public class InvitePopup : MenuPopup
{

    /// <summary>
    /// Already percent-encoded, with %20 for spaces, because it is appended directly into URLs.
    /// </summary>
    public string inviteLink = "Check%20out%20this%20game%20http://apps.example/dunk";

    public void OnFacebookButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        // The third argument, null, passes no promotion data.
        FB.Mobile.AppInvite(
            new System.Uri("https://fb.me/APP_LINK_ID"), new System.Uri("http://www.studio.example/1200x628DunkFbInviteFriendBanner.png"), null);
    }

    public void OnEmailButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("mailto:?subject=DunkALot&body=" + inviteLink);
    }

    public void OnSMSBUtton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        string msg = "sms:?&body=" + inviteLink;
        Application.OpenURL(msg);
    }

    public void OnWhatsAppButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("whatsapp://send?text=" + inviteLink);
    }

    public void OnViberButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("viber://forward?text=" + inviteLink);
    }

    public void OnTelegramButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL("tg://msg?text=test");
    }
}
