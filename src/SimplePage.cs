/// <summary>
/// Page with no logic of its own: the game modes cards and the all-levels-done pages.
/// </summary>
public class SimplePage : AbstractMenuPage
{
    public void OnHomeButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.ChangePage(MenuPages.MAIN_MENU);
    }
}
