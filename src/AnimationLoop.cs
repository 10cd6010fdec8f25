using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// this is used with the vinyls on the playerskins
/// </summary>
public class AnimationLoop : MonoBehaviour {
    [Header("Set animation to Once at WrapMode")]
    [SerializeField]
    /// <summary>
    /// animation component
    /// </summary>
    Animation anim;
    /// <summary>
    /// name of the object we need to animate
    /// </summary>
    [SerializeField]
    string animName;
    /// <summary>
    /// time of event
    /// </summary>
    [SerializeField]
    float loopStartTime;
    /// <summary>
    /// checker
    /// </summary>
    bool hasStarted;

    public void StartAnim()
    {
        // String-based stop and start so that calling again restarts the loop instead of running
        // two copies.
        StopCoroutine("LoopAnim");
        StartCoroutine("LoopAnim");
    }
    /// <summary>
    /// makes the vinyl loop again
    /// </summary>
    /// <returns></returns>
    IEnumerator LoopAnim()
    {
        // Waits one frame before the first check.
        yield return null;
        
        while (true)
        {

            // After the first play, each restart jumps to loopStartTime, so the intro part before
            // it plays only once. This relies on the clip wrap mode being Once, so it actually
            // stops.
            if (!anim.IsPlaying(animName) && hasStarted)
            {

                anim[animName].time = loopStartTime;

                anim.Play(animName);

            }
            else if (!anim.IsPlaying(animName) && !hasStarted)
            {

                anim.Play(animName);
                hasStarted = true;
            }
            yield return null;
        }
    }
    void OnDestroy()
    {
        StopCoroutine("LoopAnim");
    }
}
