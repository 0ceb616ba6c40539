/*
 * Shows a name-entry panel for a qualifying score, filled in with the last saved name or "Player".
 * Finishing the edit records the score together with the current wave count, saves the name and
 * switches to the high-score table.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewHighScoreEntry : Singleton<NewHighScoreEntry>
{
    InputField input;
    bool shown;
    int newScore;

    public void Show(int score)
    {
        // shown is never reset, so later calls on the same instance do nothing.
        if (shown)
            return;
        shown = true;

        input = GetComponentInChildren<InputField>();
        string name = "Player";
        if (PlayerPrefs.HasKey("Name"))
        {
            name = PlayerPrefs.GetString("Name");
        }
        input.text = name;

        newScore = score;

        gameObject.SetActive(true);
        input.Select();
        NavigatorGame.instance.ForceUpdate();
    }

    public void EndEdit(string name)
    {
        HighScoreController.instance.AddNewScore(name, newScore, GameController.wavesSurvived);
        PlayerPrefs.SetString("Name", name);
        PlayerPrefs.Save();
        gameObject.SetActive(false);
        HighScoreController.instance.Show();
    }

    public void AcceptButton() {
        EndEdit(input.text);
    }
}
