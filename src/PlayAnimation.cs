/*
 * Plays the default clip of the assigned Animation whenever TriggerAnimation is called.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour
{

    public Animation triggerAnimation;

    public void TriggerAnimation()
    {
        triggerAnimation.Play();
    }

}
