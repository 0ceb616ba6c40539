/*
 * Shrinks the camera's viewport rectangle so the visible image keeps the aspect ratio of
 * targetResolution. It adds black bars above and below when the window is narrower than the
 * target, and at the sides when it is wider. The rectangle is set once in Awake and does not
 * follow later window resizes.
 */
using UnityEngine;

public class AspectForcer : MonoBehaviour
{
    [SerializeField] private Vector2 targetResolution = new Vector2(768, 448);
    private Camera cam;

    private void Awake()
    {
        cam = GetComponent<Camera>();

        if (cam == null)
        {
            Debug.LogWarning("AspectForcer requires a Camera! " + transform.name);
            return;
        }

        float windowAspect = (float)Screen.width / (float)Screen.height;
        // For example, a 1920x1080 window gives 1.778 / (768/448 = 1.714) = 1.037. That is 1 or
        // more, so the else branch gives a width of 0.964 and x = 0.018.
        float scaleHeight = windowAspect / (targetResolution.x / targetResolution.y);

        if (scaleHeight < 1.0f)
        {
            Rect rect = cam.rect;

            rect.width = 1.0f;
            rect.height = scaleHeight;
            rect.x = 0;
            rect.y = (1.0f - scaleHeight) / 2.0f;

            cam.rect = rect;
        }
        else
        {
            float scaleWidth = 1.0f / scaleHeight;

            Rect rect = cam.rect;

            rect.width = scaleWidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scaleWidth) / 2.0f;
            rect.y = 0;

            cam.rect = rect;
        }
    }
}
