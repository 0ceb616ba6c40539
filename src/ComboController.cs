/*
 * Keeps a fractional combo multiplier that grows with kills and falls back to 1 when the player is
 * hurt or when comboDuration seconds pass without an increase; callers see only its whole-number
 * part.
 */
using UnityEngine;

public class ComboController : Singleton<ComboController>
{
    [SerializeField]
    private float comboDuration = 5.0f;
    [SerializeField]
    private int killsPerLevel = 4;

    private float expireTimer;
    private float _combo = 1.0f;

    public int combo { get { return (int)_combo; } }

    private void Start()
    {
        PlayerHealth.onDamaged += RemoveAll;
    }

    private void Update()
    {
        // The timer stops counting once past the duration, so RemoveAll runs once per lapse until
        // an Increase resets the timer to 0.
        if (expireTimer < comboDuration)
        {
            expireTimer += Time.deltaTime;
            if (expireTimer > comboDuration)
            {
                RemoveAll();
            }
        }
    }

    private void RemoveAll()
    {
        _combo = 1;
    }

    public int Increase()
    {
        return Increase(1f);
    }

    public int Increase(int amount)
    {
        expireTimer = 0f;
        _combo += amount;
        return combo;
    }

    public int Increase(float amount)
    {
        expireTimer = 0f;
        // Each unit adds 1/(killsPerLevel + 1), which is 0.2 with the default 4, so combo, the
        // truncated value, rises only after about five such calls.
        _combo += amount * (1.0f / (killsPerLevel + 1));
        return combo;
    }
}
