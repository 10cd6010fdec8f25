/*
 * Level buttons for the level-select screens: the base class switches between locked and unlocked
 * visuals, and the three subclasses differ in which saved progress value they read and raise.
 * Buttons form a chain through unlockLevel, so finishing a level or taking the unlock action
 * unlocks the next button, and unlocking a button marks its successor as unlockable. OnPlay packs
 * the level settings and four of the button's methods into a LevelInfo, sends the start event,
 * opens the game page and taps the current player; the game then calls back into OnLevelFinish,
 * OnLevelLose, OnContinue or OnUnlockAction.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelSelectorBase : MonoBehaviour {

	[Header("References")]
	[SerializeField] protected GameObject uiLockedGO;
	[SerializeField] protected GameObject uiUnlockedGO;
	[SerializeField] protected GameObject uiLevelDoneGO;
	/// <summary>
	/// Next button in the chain; it is null for the last one, which changes where OnContinue leads.
	/// </summary>
	[SerializeField] protected LevelSelectorBase unlockLevel;
	[SerializeField] protected GameObject uiLockImage;
	[SerializeField] protected GameObject uiUnlockableImage;

	[Header("Parameters")]
	[SerializeField] protected string level;
	[SerializeField] protected World world;
	[SerializeField] protected PlayerVisuals PlayerVisual;
	[SerializeField] protected PlayerType playerType;
	[SerializeField] protected bool topToBottom = true;
	[SerializeField] protected int continueThreshold;

    /// <summary>
    /// One-based position in the chain; the lock checks compare saved progress with id - 1.
    /// </summary>
    protected int id = 1;


    public bool locked = true;

    public Animation anim;
    public bool done;

    /// <summary>
    /// done is set after SetLevel, and OnEnable only starts the unlocked animation for buttons that
    /// are unlocked and not done.
    /// </summary>
    public virtual void Init(bool _locked, int _id, bool _done) {
		anim = GetComponent<Animation> ();
		id = _id;
		locked = _locked;
        uiLevelDoneGO.SetActive(_done);
        SetLevel ();
        done = _done;
	}

	public virtual void OnPlay () {

	}

	/// <summary>
	/// Only a locked button changes state and plays its default clip, but the successor is marked
	/// unlockable even when this button was already unlocked.
	/// </summary>
	public virtual void Unlock () {
		if (locked) {
			locked = false;
            done = false;
            SetLevel ();
            anim.Play ();

        }
        if (unlockLevel != null) {
            unlockLevel.SetUnlockableTexture(true);
        }
    }

	protected void SetLevel () {
        uiLockedGO.SetActive (locked);
        uiUnlockedGO.SetActive (!locked);
	}

	/// <summary>
	/// Pins the unlocked clip at time 0 with speed 0, so a finished level stops playing it, then
	/// unlocks the next button.
	/// </summary>
	public virtual void OnLevelFinish () {
        done = true;
        anim["UnlockedLevelAnimation"].time = 0 ;
        anim["UnlockedLevelAnimation"].speed = 0;

        if (unlockLevel != null) {
            unlockLevel.Unlock();
        }
    }

	public virtual void OnLevelLose (int _score) {        
		UIManager.Instance.ChangePage (MenuPages.GAME_OVER);
	}

	public virtual void OnLockButton () {
	}

	public virtual void OnContinue () {

	}

	public virtual void OnUnlockAction () {
		if (unlockLevel != null) {
			unlockLevel.Unlock ();
		}
	}

    public void SetUnlockableTexture (bool _status)
    {
        uiUnlockableImage.SetActive (_status);
        uiLockImage.SetActive (!_status);
    }

    /// <summary>
    /// Runs each time the button is enabled, so reopening the screen restarts the clip for open,
    /// unfinished levels.
    /// </summary>
    private void OnEnable ()
    {
        if (!done && !locked && anim != null)
        {
            StartCoroutine("StartAnimation");
        }
    }

    private IEnumerator StartAnimation()
    {
        
        anim.enabled = false;
        yield return new WaitForEndOfFrame ();
        anim.enabled = true;
        yield return new WaitForEndOfFrame();
        Debug.Log("Play");
        anim.Play ("UnlockedLevelAnimation");
    }
}

public class LevelSelectorExtreme : LevelSelectorBase {

	public override void OnPlay () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		// The three booleans after level are the only arguments that differ among the subclasses:
		// Extreme sets the second, Mode the third, and Standard none.
		LevelInfo info = new LevelInfo (world, playerType, PlayerVisual, level, false, true, false, id, continueThreshold, 0, topToBottom, new LevelInfo.OnLevelAction (OnLevelFinish), new LevelInfo.OnEndLevelAction (OnLevelLose), new LevelInfo.OnLevelAction (OnContinue), new LevelInfo.OnLevelAction (OnUnlockAction));
        EventManager.Instance.SendOnStartGameEvent(info, false);

		UIManager.Instance.ChangePage(MenuPages.MAIN_GAME);
        GameManager.Instance.playerManager.currentPlayer.OnTap();
    }

	public override void Init (bool _locked, int _id, bool _done) {
		base.Init (_locked, _id, _done);
		// The lock shows as unlockable only for the level right after the furthest unlocked one;
		// for example, a saved value of 4 marks id 5.
		SetUnlockableTexture (GameManager.Instance.userData.UnlockedExtremeLevel == id - 1);
	}

	public override void OnLevelFinish () {
		base.OnLevelFinish ();
        uiLevelDoneGO.SetActive (true);
        GameManager.Instance.userData.AddExtremeLevel (id);
	}

	public override void Unlock () {
		base.Unlock ();
		// The saved value only grows: unlocking id 3 when 6 is stored leaves 6.
		if (id > GameManager.Instance.userData.UnlockedExtremeLevel) {
			GameManager.Instance.userData.UnlockedExtremeLevel = id;
		}
	}

	public override void OnContinue () {
        if (unlockLevel == null)
        {           
            // The last button in the chain goes to page 11 instead of back to the level selector.
            UIManager.Instance.ChangePage(11);
        }
        else
        {
            UIManager.Instance.ChangePage((int)ePageID.LevelSelector);
        }
    }

	public override void OnLockButton () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		if (GameManager.Instance.userData.UnlockedExtremeLevel == id - 1) {
			// Unlock runs from the callback handed to the popup, not directly here; levels other
			// than the next one ignore the tap.
			UIManager.Instance.OpenUnlockLevelPopup (() => {
				Unlock ();
			});
		}
	}

	public override void OnUnlockAction () {
		base.OnUnlockAction ();
        UIManager.Instance.ChangePage((int)ePageID.LevelSelector);
    }
}

public class LevelSelectorMode : LevelSelectorBase {

	[SerializeField] private Text uiLevel;
	[SerializeField] private Text uiUnlockedLevel;
	[SerializeField] private GameObject uiDone;

	/// <summary>
	/// Not an override: this receives every level setting that the extreme and standard buttons get
	/// from the Inspector, and it does not set done.
	/// </summary>
	public void Init (bool _locked, bool _done, int _id, string _level, PlayerVisuals _playerVisual, PlayerType _playerType, World _world, bool _topToBottom = true) {
		anim = GetComponent<Animation> ();
		id = _id;
		locked = _locked;
		uiDone.SetActive (_done);
		uiLevel.text  = _id.ToString ();
		uiUnlockedLevel.text = _id.ToString ();
		SetLevel ();
		level = _level;
		playerType = _playerType;
		PlayerVisual = _playerVisual;
		world = _world;
        topToBottom = _topToBottom;

        // Progress is kept per player type and world, so each mode has its own unlock chain.
        SetUnlockableTexture(GameManager.Instance.userData.GetModUnlockedLevel(playerType, world) == id - 1);

        // Only unlocked buttons play their default clip right away.
        if (!locked)
        {
			anim = GetComponent<Animation> ();
			if (anim != null) {
				anim.Play ();
			}
        }
	}

	public override void OnPlay () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		LevelInfo info = new LevelInfo (world, playerType, PlayerVisual, level, false, false, true, id, continueThreshold, 0, topToBottom, new LevelInfo.OnLevelAction (OnLevelFinish), new LevelInfo.OnEndLevelAction (OnLevelLose), new LevelInfo.OnLevelAction (OnContinue), new LevelInfo.OnLevelAction (OnUnlockAction));
        EventManager.Instance.SendOnStartGameEvent(info, false);

        UIManager.Instance.ChangePage (MenuPages.MAIN_GAME);

        GameManager.Instance.playerManager.currentPlayer.OnTap();
    }

	public override void OnLevelFinish () {
		base.OnLevelFinish ();
		GameManager.Instance.userData.SetModFinishedLevel(playerType, world, id);
		uiDone.SetActive (true);
	}


	public override void OnContinue () {
        
        if (unlockLevel == null)
        {
           
            // Mode chains return to page 4, the same page ModData opens for normal mode; the last
            // button goes to page 12.
            UIManager.Instance.ChangePage(12);
        }
        else
        {
            UIManager.Instance.ChangePage(4);
        }
    }

	public override void Unlock () {
		base.Unlock ();
		if (id > GameManager.Instance.userData.GetModUnlockedLevel(playerType, world)) {
			GameManager.Instance.userData.SetModUnlockedLevel(playerType, world, id);
		}
	}

    /// <summary>
    /// Sets the chain link at run time; without it unlockLevel stays null and OnContinue treats
    /// this button as the last level.
    /// </summary>
    public void SetLockLevel (LevelSelectorBase _level)
    {
        unlockLevel = _level; 
    }

    public override void OnLockButton () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		if (GameManager.Instance.userData.GetModUnlockedLevel(playerType, world)  == id - 1) {
			UIManager.Instance.OpenUnlockLevelPopup (() => {
				Unlock ();
			});
		}
	}

	public override void OnUnlockAction () {
		base.OnUnlockAction ();
		UIManager.Instance.ChangePage (4);
    }
}

public class LevelSelectorStandard : LevelSelectorBase {

	
	public override void Init (bool _locked, int _id, bool _done) {
		base.Init (_locked, _id, _done);
		SetUnlockableTexture (GameManager.Instance.userData.CurrentUnlockedLevel == id - 1);
	}

	public override void OnPlay () {
		GameManager.Instance.audioManager.PlayButtonSound ();
        LevelInfo info = new LevelInfo (world, playerType, PlayerVisual, level, false, false, false, id, continueThreshold, 0, topToBottom, new LevelInfo.OnLevelAction (OnLevelFinish), new LevelInfo.OnEndLevelAction (OnLevelLose), new LevelInfo.OnLevelAction (OnContinue), new LevelInfo.OnLevelAction (OnUnlockAction));
        EventManager.Instance.SendOnStartGameEvent(info, false);

        UIManager.Instance.ChangePage (MenuPages.MAIN_GAME);

        GameManager.Instance.playerManager.currentPlayer.OnTap();
    }

	public override void OnLevelFinish () {
		base.OnLevelFinish ();
		uiLevelDoneGO.SetActive (true);
        GameManager.Instance.userData.AddLevelFinished (id);     
		// Finishing standard level 7 or 19 opens the rate popup unless the player has already
		// reviewed.
		if (id == 7 || id == 19) {
			if (!GameManager.Instance.userData.Reviewed) {
				UIManager.Instance.OpenRatePopup ();
			}
		}
	}

	public override void OnContinue () {
        if (unlockLevel == null)
        {
           
            UIManager.Instance.ChangePage(11);
        }
        else
        {
            UIManager.Instance.ChangePage((int)ePageID.LevelSelector);
        }
    }

	public override void Unlock () {
		base.Unlock ();
		// As with the other variants, the saved unlocked level is raised but never lowered.
		if (id > GameManager.Instance.userData.CurrentUnlockedLevel) {
			GameManager.Instance.userData.CurrentUnlockedLevel = id;
		}
	}

	public override void OnLockButton () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		if (GameManager.Instance.userData.CurrentUnlockedLevel == id - 1) {
			UIManager.Instance.OpenUnlockLevelPopup (() => {
				Unlock ();
			});
		}
	}

	public override void OnUnlockAction () {
		base.OnUnlockAction ();

        UIManager.Instance.ChangePage((int)ePageID.LevelSelector);
    }
}
