/*
 * Shows and hides a menu page's container, optionally with animation. Awake records the clip names
 * of panelAnimation in enumeration order. Show, Hide and the idle step then play clips 0, 1 and 2
 * of that list. Show starts the idle coroutine by name so that Hide can stop it by name before
 * playing its own clip. inAnimation stays true while a show or hide clip runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class AbstractMenuPage : MonoBehaviour
{
    [SerializeField]
    public Animation panelAnimation;
    [SerializeField]
    protected GameObject container;
    [HideInInspector]
    public bool inAnimation;

    public delegate void OnHideAnimationEnd();
    

    private List<string> animationsName = new List<string>();

    protected virtual void Awake()
    {
        if (panelAnimation != null)
        {
            foreach (AnimationState anim in panelAnimation)
            {
                animationsName.Add(anim.name);
            }
        }
    }

    public virtual void Show()
    {       
        container.SetActive(true);

        if (panelAnimation != null && animationsName.Count > 0)
        {
            panelAnimation.Stop();
            panelAnimation.Play(animationsName[0]);
            inAnimation = true;
            StartCoroutine("playIdleCoroutine");
        }
    }

    /// <summary>
    /// With two or more clips the callback runs after the hide clip ends and before the container
    /// is deactivated; with fewer, the container is deactivated first and the callback runs at
    /// once.
    /// </summary>
    public virtual void Hide(OnHideAnimationEnd _hide)
    {
        if (panelAnimation != null && animationsName.Count > 1)
        {
            StopCoroutine("playIdleCoroutine");
            panelAnimation.Stop();
            panelAnimation.Play(animationsName[1]);
            inAnimation = true;
            StartCoroutine(HideContent(_hide));
        }
        else
        {
			container.SetActive(false);
			if (_hide != null)
			{
				_hide.Invoke ();
			}
        }
    }

    public void PlayIdle()
    {
        if (panelAnimation != null && animationsName.Count > 2)
        {
            panelAnimation.Play(animationsName[2]);
        }
    }

    IEnumerator playIdleCoroutine()
    {
        if (panelAnimation != null && animationsName.Count > 2)
        {
            while (panelAnimation.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
            inAnimation = false;
            PlayIdle();
        }
        else
        {
            // With fewer than three clips there is no idle clip, so inAnimation is cleared
            // immediately instead of after the show clip finishes.
            inAnimation = false;
            yield return null;
        }
    }

    IEnumerator HideContent(OnHideAnimationEnd _hide)
    {
        
        while (panelAnimation.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        inAnimation = false;
        if (_hide != null)
        {
            _hide.Invoke();
        }
        container.SetActive(false);
    }
}
