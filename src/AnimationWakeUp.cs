using UnityEngine;
/// <summary>
/// this one is called (through and event from the animation) to prewarm the rim-hiding animation for iOS
/// </summary>
public class AnimationWakeUp : MonoBehaviour
{
    public Animation[] ObjectsToAnimate;
    bool animStarted;

    /// <summary>
    /// play en stop the awake animation
    /// </summary>
    public void OnWakeUp()
    {
        // Plays every animation once, then destroys this object, so OnWakeUp can only run one
        // time.
        for (int i = 0; i < ObjectsToAnimate.Length; i++)
        {
            if (ObjectsToAnimate[i] != null)
                ObjectsToAnimate[i].Play();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// used for the rim when it's fading away
    /// </summary>
    public void StartAnim()
    {
        // The clips are started only on the first call; later calls only resume them by setting
        // the speed back to 1.
        if (!animStarted)
        {
            PlayAnim();
        }
        for (int i = 0; i < ObjectsToAnimate.Length; i++)
        {
            foreach (AnimationState state in ObjectsToAnimate[i])
            {
                state.speed = 1.0f;
            }
        }
    }
    void PlayAnim()
    {
        for (int i = 0; i < ObjectsToAnimate.Length; i++)
        {
            if (ObjectsToAnimate[i] != null)
                ObjectsToAnimate[i].Play();
        }
        animStarted = true;
    }
    public void StopAnim()
    {
        for (int i = 0; i < ObjectsToAnimate.Length; i++)
        {
            // Speed 0 freezes the clips at their current frame so StartAnim can resume them.
            foreach (AnimationState state in ObjectsToAnimate[i])
            {
                state.speed = 0.0f;
            }
        }
    }
}
