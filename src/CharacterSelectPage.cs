using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Every skin: an owned one is chosen and saved, a locked one is bought through its store id.
/// </summary>
public class CharacterSelectPage : AbstractMenuPage
{
    /// <summary>
    /// One entry per skin, in skin order.
    /// </summary>
    [SerializeField] UICharacter[] characters;
    [SerializeField] IAPButton buyButton;
    [SerializeField] Text characterName;

    public override void Show()
    {
        base.Show();
        Refresh();
        GameManager.Instance.adsManager.HideBanner();
    }

    /// <summary>
    /// Owned skins show as active, locked ones as inactive.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            PlayerSkin _skin = GameManager.Instance.playerManager.GetPlayerSkin(i);
            characters[i].Init((PlayerSkins)i, _skin.ballSkin);
            if (GameManager.Instance.userData.characters.Contains(i))
            {
                characters[i].ActivateSkin();
            }
            else
            {
                characters[i].DeactivateSkin();
            }
        }
        characterName.text = GameManager.Instance.playerManager.GetPlayerSkin(GameManager.Instance.userData.CurrentCharacter).name;
    }

    public void OnCharacter(int _index)
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        if (GameManager.Instance.userData.characters.Contains(_index))
        {
            GameManager.Instance.SetPlayerSkin(_index);
            characterName.text = GameManager.Instance.playerManager.GetPlayerSkin(_index).name;
        }
        else if (characters[_index].availableToBuy)
        {
            characters[_index].Taped();
            buyButton.productId = GameManager.Instance.playerManager.GetPlayerSkin(_index).storeId;
            buyButton.PurchaseProduct();
        }
    }

    public void OnBackButton()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        UIManager.Instance.BackPage();
    }
}
