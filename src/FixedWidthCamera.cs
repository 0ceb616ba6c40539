/*
 * Sets the orthographic size to targetWidth divided by aspect, so the half-width of the view stays
 * targetWidth (14.5, a full width of 29) on any screen shape.
 */
using UnityEngine;

public class FixedWidthCamera : MonoBehaviour
{
    [SerializeField] private float targetWidth = 14.5f;

    private void Awake()
    {
        Camera cam = GetComponent<Camera>();
        cam.orthographicSize = targetWidth / cam.aspect;
    }
}
