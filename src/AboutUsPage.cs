/*
 * Menu page whose button handlers open external store, social or web links with
 * Application.OpenURL, or step back to the previous page through the UI manager, most of them
 * playing the shared button sound first.
 */
using UnityEngine;

public class AboutUsPage : AbstractMenuPage
{
    public string newsletterLink;
    public string checkGamesLink;
    public string feedbackLink;
    /// <summary>
    /// OnCheckOutButton opens androidPage.
    /// </summary>
    public string androidPage = "https://play.google.com/store/apps/developer?id=ExampleStudio";
    public string iosPage = "http://appstore.com/examplestudio";
    public string facebookPage = "fb://page/000000000000000";
    public string instagramPage = "instagram://user?username=examplestudio";

    public void OnFacebookBtn()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        // Opens an address written here rather than the value of the facebookPage field.
        Application.OpenURL("https://www.facebook.com/ExampleStudio/");
    }

    public void OnInstagramBtn()
    {
         GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL(instagramPage);
    }

    public void OnCheckOutButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        Application.OpenURL(androidPage);
    }

    public void HomeButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.BackPage();
    }

    public void OnNewsletterButton()
    {
        // These three handlers open links set in the Inspector and, unlike the handlers above,
        // play no button sound.
        Application.OpenURL(newsletterLink);
    }

    public void OnCheckGamesButton()
    {
        Application.OpenURL(checkGamesLink);
    }

    public void OnFeedbackButton()
    {
        Application.OpenURL(feedbackLink);
    }
}
