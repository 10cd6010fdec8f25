using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Custom script used to show the current FPS in the game
/// </summary>
public class FPSCounter : MonoBehaviour
{
    private int counter;
    private int timer;

    [SerializeField] private Text countText;

    /// <summary>
    /// The first readout comes once Time.time reaches 1 second.
    /// </summary>
    private void Start()
    {        
        counter = 0;
        timer = 1;
    }

    private void Update()
    {
        counter++;

        // Timer moves forward one whole second per readout, so the text shows the frames counted
        // in the last second. After a stall longer than a second it catches up one step per frame.
        if (timer <= Time.time)
        {
            countText.text = counter.ToString();
            ++timer;
            counter = 0;
        }
    }
}
