using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

/// <summary>
/// Class used for all the sections available in the game over page.
/// A "Label" also has the responsability to define its conditions of apparition.
/// </summary>
public class GameOverLabel : MonoBehaviour
{
    /// <summary>
    /// Priority of the Label so it can hide in other lesser importance labels
    /// 0 - hides all the others
    /// 1 - all the labels generaly
    /// 2 - ex:booster label
    /// </summary>
    public int PriorityLevel = 0;

    [SerializeField] private Image uiImage;
    [SerializeField] private Image uiBackgroundImage;
    [SerializeField] private Text uiText;

    [SerializeField] private Color ActiveColor;
    [SerializeField] private Color InactiveColor;

    [SerializeField] private float TimeToChange = 0.7f;

    /// <summary>
    /// Initialized bool, it is used to make sure a label is initialized only once.
    /// </summary>
    protected bool init;

    private bool active;
    private float timer;

    public Animation anim;

    /// <summary>
    /// Blinks the background between the two colours every TimeToChange seconds. Labels without a
    /// background image skip this.
    /// </summary>
    private void Update()
    {
        if (uiBackgroundImage != null && timer <= Time.time)
        {
            AnimateButton(active);
            timer = Time.time + TimeToChange;
        }
    }

    /// <summary>
    /// The parameter picks the colour, and the flag is set to the opposite, so the next Update call
    /// switches colour.
    /// </summary>
    public virtual void AnimateButton(bool _active)
    {
        if (_active)
        {
            uiBackgroundImage.color = ActiveColor;
            active = false;
        }
        else
        {
            uiBackgroundImage.color = InactiveColor;
            active = true;
        }
    }

    /// <summary>
    /// Used to play the activating label
    /// </summary>
    /// <param name="_instant"> Bool that determins if it plays an instant animation or a delayed animation.</param>
    public void Animate(bool _instant)
    {
        if (anim != null)
        {
            if (_instant)
                anim.Play("LabelAnimation");
            else
                anim.Play("LabelAnimationDelayed");
        }
    }

    /// <summary>
    /// Initializes the label
    /// It is called first thing when game over is open.
    /// </summary>
    public virtual void Init()
    {
    }

    /// <summary>
    /// Called when it needs to plays the animation.
    /// </summary>
    public virtual void Activate()
    {
    }

    /// <summary>
    /// Generic call when pressing the button from every label.
    /// Used for Analytics.
    /// </summary>
    public virtual void OnButton()
    {


        // Hides the label before the analytics event is sent. Subclasses that call base here will
        // hide themselves as well.
        gameObject.SetActive(false);

        string label = "norsatra.LabelPressed";
        var dict = new Dictionary<string, object>();

        // uiText must be set, or the event can't be built. LabelName is the text shown on the
        // label, not its class name.
        dict.Add("LabelName", uiText.text);
        // The "g" format sends the enum name, or its number if the value has no name.
        dict.Add("GameMode", GameManager.Instance.currentLevel.currentGameplay.ToString("g"));
        dict.Add("Endless", GameManager.Instance.currentLevel.isendless);

        dict.Add("TotalCoins", GameManager.Instance.TotalCoins);

        dict.Add("PlayedGames", GameManager.Instance.PlayedGames);

        dict.Add("CurrentSessionScore", GameManager.Instance.ActualScore);

        Analytics.CustomEvent(label, dict);
    }

    /// <summary>
    /// Checks if this label needs to display given its conditions.
    /// </summary>
    /// <returns>Returns true or false if it needs to display or not.</returns>
    public virtual bool IsAvailable()
    {
        // The base never reports itself available, so a label only appears if a subclass overrides
        // this.
        return false;
    }

    /// <summary>
    /// Resets the label.
    /// </summary>
    public virtual void Reset()
    {
    }
}
