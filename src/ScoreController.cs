/*
 * A static score store. Every write through the score property notifies onScoreChanged subscribers
 * with the new total, and Add and Set both go through it.
 */
using UnityEngine;

public class ScoreController
{
    private static int _score = 0;
    public static event System.Action<int> onScoreChanged;
    public static int score
    {
        get
        {
            return _score;
        }

        set
        {
            _score = value;
            if(onScoreChanged != null)
                onScoreChanged(_score);
        }
    }

    public static void Add(int val) { score += val; }
    public static void Set(int val) { score = val; }
    public static void Init() 
    { 
        // Clears every subscriber before resetting to 0, so a listener must subscribe after Init
        // to receive updates.
        onScoreChanged = null;
        Set(0); 
    }

    public static void ForceUpdateSubscribers() 
    { 
        if(onScoreChanged != null) 
            onScoreChanged(score); 
    }

    // Miscellaneous
    public static void SpawnScoreText(Vector2 position, string text)
    {
        // Depends on the PrefabManager singleton being present in the scene.
        TextMesh t = Object.Instantiate(PrefabManager.instance.scoreText, position, Quaternion.identity).GetComponent<TextMesh>();
        t.text = text;
    }
}
