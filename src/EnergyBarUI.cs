/*
 * Mirrors player health into the Health integer of the Animator on this object's first child,
 * setting it once on wake and again on every health change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyBarUI : Singleton<EnergyBarUI>
{
    [SerializeField]
    private Image healthImage;

    private Animator anim;

    private void Awake()
    {
        anim = transform.GetChild(0).GetComponent<Animator>();
        anim.SetInteger("Health", PlayerHealth.instance.health);
    }

    private void Start()
    {
        PlayerHealth.onHealthChanged += UpdateSprite;
    }

    private void UpdateSprite(int health)
    {
        anim.SetInteger("Health", health);
    }
}
