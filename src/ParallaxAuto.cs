/*
 * Adds a constant rightward scroll of scrollSpeed units per second on top of the camera movement
 * that the base parallax uses.
 */
using UnityEngine;

public class ParallaxAuto : Parallax
{
    [SerializeField] private float scrollSpeed;

    protected override void LateUpdate()
    {
        ParallaxScroll(Vector3.right * scrollSpeed * Time.deltaTime + (cam.position - previousCamPos));
        previousCamPos = cam.transform.position;
    }
}
