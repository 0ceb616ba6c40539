using UnityEngine;
using UnityEngine.UI;


public class ScoreUI : MonoBehaviour
{
    // Refs
    [SerializeField] private Text scoreText;

    void Awake()
    {
        // Subscribes in Awake, so GameController.Start's update reaches it; a ScoreController.Init
        // that runs after this line removes it.
        ScoreController.onScoreChanged += UpdateScore;
    }

    private void UpdateScore(int score)
    {
        scoreText.text = "" + score;
    }
}
