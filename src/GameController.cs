/*
 * Handles scene-level game state. On wake it clears the static pause events and the wave count.
 * Pausing sets Time.timeScale to 0. On boss death it removes the tagged enemy spawner, counts a
 * wave and asks for the next one. Player death stops all spawning, and GameOver plays the death
 * track and shows the high scores one second later.
 */
using System;
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static Action onPause;

    public static Action onUnpause;

    public static int wavesSurvived = 0;

    [SerializeField]
    private GameObject pauseButton;
    [SerializeField]
    private GameObject resumeButton;

    private bool gameOver;

    public static GameController instance = null;

    private void Awake()
    {
        instance = this;
        wavesSurvived = 0;
        // Static delegates outlive the scene, so clearing them here drops handlers left over from
        // a previous load.
        onPause = null;
        onUnpause = null;
        ScoreController.Init();
    }

    private void Start()
    {
        ScoreController.ForceUpdateSubscribers();
        PlayerHealth.onDeath += StopAll;
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
        if (onPause != null)
            onPause();
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
        if (onUnpause != null)
            onUnpause();
    }
    private void Update()
    {
        if (gameOver)
            return;
    }

    public void HandleBossSpawn()
    {
        MusicController.instance.BossAudio();
    }

    public void HandleBossDeath()
    {
        // Removes the current wave's spawner before EnemySpawnerSpawner.Spawn queues the next wave
        // 3 seconds later.
        Destroy(GameObject.FindGameObjectWithTag("EnemySpawner"));
        wavesSurvived++;
        MusicController.instance.ResumeTrack();
        EnemySpawnerSpawner.instance.Spawn();
        NebulaColorControl.instance.UpdateColor();
        Instantiate(PrefabManager.instance.waveEndText, Vector2.zero, Quaternion.identity);
    }

    public void StopAll()
    {
        // Stop spawner spawner
        EnemySpawnerSpawner.instance.StopSpawning();
        // stop enemySpawners
        GameObject spawner = GameObject.FindGameObjectWithTag("EnemySpawner");
        if (spawner != null) spawner.GetComponent<EnemySpawner>().Stop();
    }

    public void GameOver()
    {
        gameOver = true;
        MusicController.instance.PlayTrack(MusicTrack.Dead);
        // Invoke runs on scaled time, so if Time.timeScale is 0 the high scores wait until time
        // resumes.
        Invoke("ShowHighScore", 1.0f);
    }

    private void ShowHighScore()
    {
        UIController.instance.ShowHighScores(ScoreController.score);
    }
}
