/*
 * Fades all nebula sprites together to one colour over transitionLength seconds with a coroutine,
 * starting from fully clear. The overload without arguments picks a random entry from
 * possibleColors that differs from the current colour.
 */
using System.Collections;
using UnityEngine;

public class NebulaColorControl : MonoBehaviour
{
    public static NebulaColorControl instance;

    [SerializeField]
    private SpriteRenderer[] nebulae;

    [SerializeField]
    private Color[] possibleColors = new Color[] { Color.blue, Color.green, Color.cyan, Color.yellow, Color.magenta, Color.clear };

    /// <summary>
    /// Before the first change this holds default(Color), which equals Color.clear, so the first
    /// random pick never chooses clear.
    /// </summary>
    private Color currentColor;

    [SerializeField]
    [Tooltip("The time it takes for the nebulae to change color (in seconds)")]
    private float transitionLength = 2f;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        SetColor(Color.clear);
    }

    public void UpdateColor()
    {
        Color c = currentColor;

        // Redraws until a different colour comes up, so possibleColors needs a colour other than
        // currentColor for the loop to end.
        while (c == currentColor)
        {
            c = possibleColors[Random.Range(0, possibleColors.Length)];
        }

        UpdateColor(c);
    }

    public void UpdateColor(Color col)
    {
        if (nebulae.Length == 0)
            return;

        currentColor = col;
        // Both calls use the coroutine's name, so stopping first makes a new fade start from the
        // colour shown now instead of running alongside an old fade.
        StopCoroutine("TransistColor");
        StartCoroutine("TransistColor", col);
    }

    private void SetColor(Color col)
    {
        for (int i = 0; i < nebulae.Length; i++)
        {
            nebulae[i].color = col;
        }
    }

    private IEnumerator TransistColor(Color endColor)
    {
        float timer = 0.0f;
        // The first sprite's colour is taken as the starting colour for all of them.
        Color startColor = nebulae[0].color;

        while (timer < 1f)
        {
            SetColor(Color.Lerp(startColor, endColor, timer));
            yield return null;

            // With transitionLength 2 each second adds 0.5; the end colour is set once it passes 1.
            timer += (Time.deltaTime / transitionLength);
        }
        SetColor(endColor);
    }
}
