/*
 * Spins its object about Z at speed degrees per second every frame. Once Start has run, it also
 * eases the left and right objects toward local x = 50 and x = -50.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharEnterAnim : MonoBehaviour
{

    bool animStarted;

    [SerializeField] float speed;
    [SerializeField] GameObject left;
    [SerializeField] GameObject right;
    [SerializeField] Image leftImg;
    [SerializeField] Image RightImg;

    private void Start()
    {
        animStarted = true;
    }

    private void Update()
    {
        transform.Rotate(0, 0, speed * Time.deltaTime, Space.Self);

        if (animStarted)
        {
            // Lerp by deltaTime moves about 1/60 of the remaining distance per frame at 60 fps, so
            // the motion slows as it approaches and never lands exactly on the target.
            left.transform.localPosition = Vector3.Lerp(left.transform.localPosition, new Vector3(50, 0, 0), Time.deltaTime);
            right.transform.localPosition = Vector3.Lerp(right.transform.localPosition, new Vector3(-50, 0, 0), Time.deltaTime);
        }
    }
}
