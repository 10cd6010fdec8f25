/*
 * Menu page whose buttons go back to the previous page or open a Facebook page, an Instagram
 * profile or a Play Store developer listing through URLs.
 */
using UnityEngine;

public class WebPage : AbstractMenuPage {

    public void HomeButton()
    {
        UIManager.Instance.BackPage();
    }

    public void OnFacebookBtn()
    {
        Application.OpenURL("fb://page/FACEBOOK_PAGE_ID");
    }

    public void OnInstagramBtn()
    {
        Application.OpenURL("instagram://user?username=examplestudio");
    }

    public void OnCheckOutButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleStudio");
    }

}
