using UnityEngine;
using UnityEngine.UI;


public class ScoreUI : MonoBehaviour
{
    // Refs
    [SerializeField] private Text scoreText;

    void Awake()
    {
        // Subscribes in Awake so it is in place before a ScoreController.Init called later in
        // Start would matter only if Init runs first; an Init after this line removes it.
        ScoreController.onScoreChanged += UpdateScore;
    }

    private void UpdateScore(int score)
    {
        scoreText.text = "" + score;
    }
}
