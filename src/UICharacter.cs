/*
 * Represents one character slot. Init sets the skin id and sprites, making the background fully
 * transparent when no background sprite is given. Taped starts a cooldown of timeToHide seconds,
 * and availableToBuy stays false until it ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacter : MonoBehaviour {

	public PlayerSkins skinId;
	float timer = 0;

	[SerializeField] Image img;
	[SerializeField] Image bgImg;

	int timeToHide = 4;

	public bool availableToBuy
	{
		// The timer starts at 0, so this is true until a tap. Tapped at 10 s, it becomes true
		// again at 14 s.
		get { return Time.time >= timer; }
	}

	public void Init(PlayerSkins _skinId, Sprite _charSprite, Sprite _bgSprite = null)
	{
		timer = 0;
		skinId = _skinId;
		img.sprite = _charSprite;
		if (_bgSprite != null)
		{
			bgImg.sprite = _bgSprite;
		}
		else
		{
			bgImg.color = new Color(1, 1, 1, 0);
		}
	}

	/// <summary>
	/// Activating hides the character image; deactivating shows it again.
	/// </summary>
	public void ActivateSkin()
	{
		img.gameObject.SetActive(false);
	}

	public void DeactivateSkin()
	{
		img.gameObject.SetActive(true);
	}

	public void Taped()
	{
		timer = Time.time + timeToHide;
	}
}
