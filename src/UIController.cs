/*
 * Controls the HUD and scene changes. Every scene load sets Time.timeScale back to 1 first, so a
 * paused or slowed game does not carry into the next scene. At game over it shows the survived
 * text, then either the new-high-score entry or the score table. Health changes drive a red
 * warning pulse on the HUD images that runs until health is no longer 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.Collections;

public class UIController : Singleton<UIController> {
    // Refs
    [SerializeField] private Image[] warningImages;
    [SerializeField] private Text youSurvivedText;
	
	void Start ()
    {
        PlayerHealth.onHealthChanged += DetermineHUDWarning;
	}

    public void GoToScene(string scene)
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
    }

    public void GoToScene(int id)
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(id);
    }

    public void ReloadScene()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    // Game over scenes
    public void ShowHighScores(int score)
    {
        youSurvivedText.gameObject.SetActive(true);
        if(HighScoreController.instance.ScoreQualifies(score))
            NewHighScoreEntry.instance.Show(score);
        else
            HighScoreController.instance.Show();
    }

    // HUD flashes when player struck
    private void DetermineHUDWarning(int health)
    {
        // Only a health of exactly 1 starts the warning. Any other value, including 0, stops it
        // and returns the images to white.
        if(health == 1)
            StartHUDWarning();
        else
            StopHUDWarning();
    }

    private void StartHUDWarning() 
    {
        // Stopping first keeps two pulses from running at once when health reaches 1 again.
        StopCoroutine("FlashHUD");
        StartCoroutine("FlashHUD"); 
    }

    private void StopHUDWarning() 
    { 
        StopCoroutine("FlashHUD"); 
        ResetWarning();
    }

    private void ResetWarning()
    {
        for(int i=0; i<warningImages.Length; i++)
            warningImages[i].color = Color.white;
    }

    private IEnumerator FlashHUD()
    {
        float activeTime = 0;
        // This loop ends only through StopCoroutine in StopHUDWarning or StartHUDWarning.
        while(true)
        {
            for(int i=0; i<warningImages.Length; i++)
                warningImages[i].color = Color.Lerp(Color.white, Color.red, Mathf.Abs(Mathf.Sin(activeTime) / 1.5f));
            yield return null;
            activeTime += Time.deltaTime;
        }
    }
}
