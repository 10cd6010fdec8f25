/*
 * Keeps a horizontally scrolling row of character elements within bounds and tracks which element
 * sits at the reference point. Start reads the layout spacing and the first character's
 * RectTransform, then calls PositionContent through Invoke after 0.01 seconds. PositionContent
 * computes the step per element and the two clamp positions, then moves the content to the right
 * clamp. OnScrollValueChanged derives the current index from the offset. It also snaps the content
 * back and zeroes its velocity when it passes a clamp in the direction it is moving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpinContent : MonoBehaviour {

    RectTransform rectTr;
    RectTransform firstChildTr;
    HorizontalLayoutGroup hGroup;

    [SerializeField] ScrollRect scrollRect;
    [SerializeField] List<RectTransform> characters;
    float elementSpace;

    float spaceBetweenChars;

    Vector3 leftClampPos;
    Vector3 rightClampPos;

    int currentCharIndex;

    private void Start()
    {
        rectTr = GetComponent<RectTransform>();
        hGroup = GetComponent<HorizontalLayoutGroup>();
        elementSpace = hGroup.spacing;

        firstChildTr = characters[0];

        Invoke("PositionContent", 0.01f);
    }

    void PositionContent()
    {
        float contentWidth = rectTr.rect.width;

        // Spacing 20 and a child width of 100 give a step of 120 per character.
        spaceBetweenChars = elementSpace + firstChildTr.rect.width;

        // With a content width of 600: 600/2 - 20 + 100/2 = 330 for the right clamp, and -330 for
        // the left.
        rightClampPos = new Vector3(contentWidth / 2 - elementSpace + firstChildTr.rect.width / 2, rectTr.localPosition.y);
        leftClampPos = new Vector3(-rightClampPos.x, rightClampPos.y);

        rectTr.localPosition = rightClampPos;

        currentCharIndex = 0;
    }

    public void OnScrollValueChanged()
    {
        // With the right clamp at 330 and the content at 90, the difference is 240; 240 / 120
        // gives index 2. The int cast truncates any fraction.
        int charDiference = (int)(rightClampPos.x - rectTr.localPosition.x);

        int currentInd = (int)(charDiference / spaceBetweenChars);

        if (currentInd != currentCharIndex)
        {
            // Indexes outside 0 to childCount-1 are ignored, keeping the last valid one.
            if (currentInd >= 0 && currentInd <= rectTr.childCount - 1)
            {
                currentCharIndex = currentInd;
            }
        }

        // Only the bound in the direction of motion is checked.
        if (scrollRect.velocity.x > 0)
        {
            if (rectTr.localPosition.x > rightClampPos.x)
            {
                rectTr.localPosition = rightClampPos;
                scrollRect.velocity = Vector2.zero;
            }
        }
        else if (scrollRect.velocity.x < 0)
        {
            if (rectTr.localPosition.x < leftClampPos.x)
            {
                rectTr.localPosition = leftClampPos;
                scrollRect.velocity = Vector2.zero;
            }
        }
    }
}
