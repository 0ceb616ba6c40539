/*
 * Drives the required Shake component at three strengths, hooking the normal shake to player
 * damage and the strongest shake to player death.
 */
using UnityEngine;

[RequireComponent(typeof(Shake))]
public class CameraController : Singleton<CameraController>
{
    private Shake shake;

    private void Awake()
    {
        shake = GetComponent<Shake>();
    }

    private void Start()
    {
        PlayerHealth.onDamaged += ScreenShake;
        PlayerHealth.onDeath += BigScreenShake;
    }

    public void SmallScreenShake()
    {
        shake.Enable(0.1f);
    }

    public void ScreenShake()
    {
        shake.Enable();
    }

    public void BigScreenShake()
    {
        shake.Enable(1);
    }
}
