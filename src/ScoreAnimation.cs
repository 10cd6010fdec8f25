/*
 * Counts a text up from one integer to another over duration seconds using a coroutine. A new
 * IncreaseScore stops the count already running, so only one count runs at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts a number up on a text.
/// </summary>
public class ScoreAnimation : MonoBehaviour
{
    [SerializeField] Text uiText;
    [SerializeField] float duration = 1f;

    public void IncreaseScore(int _from, int _to)
    {
        StopAllCoroutines();
        uiText.text = _from.ToString();
        StartCoroutine(CountUp(_from, _to));
    }

    IEnumerator CountUp(int _from, int _to)
    {
        float _time = 0;
        while (_time < duration)
        {
            yield return null;
            _time += Time.deltaTime;
            // The count is linear and truncated. From 10 to 30 with duration 1, it shows 20 after
            // 0.5 s, and the Min makes the last frame show exactly _to.
            uiText.text = (_from + (int)((_to - _from) * Mathf.Min(1f, _time / duration))).ToString();
        }
    }
}
