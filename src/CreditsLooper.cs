/*
 * Scrolls a UI element upward and jumps it back to its start position once its local y passes
 * loopThreshold. The start position is captured only on the first OnEnable. Every later enable
 * therefore resets the element to that original spot rather than to wherever it had scrolled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsLooper : MonoBehaviour
{
    [SerializeField] private float loopThreshold = 700, speed = 5;
    private Vector3 startPos;
    private bool startPosSet;
    private RectTransform rectTransform;

    private void OnEnable()
    {
        if (!startPosSet)
        {
            rectTransform = GetComponent<RectTransform>();
            startPos = rectTransform.localPosition;
            startPosSet = true;
        }

        rectTransform.localPosition = startPos;
    }

    private void Update()
    {
        transform.Translate(0, speed * Time.deltaTime, 0);

        if(rectTransform.localPosition.y > loopThreshold)
        {
            rectTransform.localPosition = startPos;
        }
    }
}
