/*
 * Fades a sprite from startColor to its original color over duration seconds, then disables
 * itself. Without a SpriteRenderer it switches off in Awake.
 */
using UnityEngine;

public class FadeColorIn : MonoBehaviour
{
    [SerializeField] private float duration = 1f;
    [SerializeField] private Color startColor = Color.white;

    private SpriteRenderer spriteRen;
    private Color defaultColor;

    private float activeTime = 0;

    private void Awake()
    {
        spriteRen = GetComponent<SpriteRenderer>();
        if(spriteRen == null) 
        {
            enabled = false;
            return;
        }
        defaultColor = spriteRen.color;
        spriteRen.color = startColor;
    }

    private void Update()
    {
        activeTime += Time.deltaTime;
        Color c = spriteRen.color;
        c = Color.Lerp(startColor, defaultColor, activeTime / duration);
        spriteRen.color = c;
        // Color.Lerp clamps t to 1, so once activeTime reaches duration the color equals
        // defaultColor exactly and updates stop.
        if (c == defaultColor)
            enabled = false;
    }
}
