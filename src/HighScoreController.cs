/*
 * Keeps a fixed-length table of name, score and waves, with one row for each child of holder. The
 * table is stored in PlayerPrefs as an array of "name|score|waves" strings. Data loads lazily on
 * the first refresh or qualification check. If no table exists yet, it is built from the older
 * separate score and name arrays or filled with default rows. AddNewScore inserts a score in
 * descending order, drops the last row and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreController : Singleton<HighScoreController>
{
    [SerializeField]
    private RectTransform holder;

    /// <summary>
    /// Parallel arrays: index i in names, scores and waves is one row, and all three always have
    /// the same length.
    /// </summary>
    string[] names;
    int[] scores;
    int[] waves;

    void OnEnable()
    {
        RefreshScores();
    }

    private void PopulateScoreData()
    {
        // Both fallback branches fill the arrays, save and refresh on their own, so the method
        // returns straight after them.
        if (!PlayerPrefs.HasKey("STScores"))
        {
            if (PlayerPrefs.HasKey("HiScores"))
            {
                PortOldHighScores();
            }
            else
            {
                ClearScores();
            }
            return;
        }

        string[] data = PlayerPrefsX.GetStringArray("STScores");
        names = new string[data.Length];
        scores = new int[data.Length];
        waves = new int[data.Length];

        for (int i = 0; i < data.Length; i++)
        {
            // Each entry is expected as name|score|waves; int.Parse throws if the second or third
            // field is not numeric.
            string[] fields = data[i].Split('|');
            names[i] = fields[0];
            scores[i] = int.Parse(fields[1]);
            waves[i] = int.Parse(fields[2]);
        }
    }

    public void RefreshScores()
    {
        if (names == null)
        {
            PopulateScoreData();
        }

        // Each holder row needs name, waves and score Text components as its first three children,
        // and the arrays need at least childCount entries.
        for (int i = 0; i < holder.childCount; i++)
        {
            Transform child = holder.GetChild(i);
            child.GetChild(0).GetComponent<Text>().text = names[i];
            child.GetChild(1).GetComponent<Text>().text = waves[i].ToString();
            child.GetChild(2).GetComponent<Text>().text = scores[i].ToString();
        }
    }

    public void AddNewScore(string name, int newScore, int newWaves)
    {
        // locate the first score that is less than the new score
        int pos = -1;
        for (int i = 0; i < scores.Length; i++)
        {
            // The comparison is strictly greater, so a score that ties an existing one is placed
            // below it or not at all.
            if (newScore > scores[i])
            {
                pos = i;
                break;
            }
        }

        // if no such score exists, disqualify and return
        if (pos == -1)
            return;

        // take the data we are going to remove and store it as placeholder
        string tempName = names[pos];
        int tempScore = scores[pos];
        int tempWave = waves[pos];

        // update the rank we have located with the new data
        names[pos] = name;
        scores[pos] = newScore;
        waves[pos] = newWaves;

        // step up the list after the new score until we are where we started
        for (var j = pos + 1; j < names.Length; j++)
        {
            string tn = names[j];
            int ts = scores[j];
            int tw = waves[j];

            names[j] = tempName;
            scores[j] = tempScore;
            waves[j] = tempWave;

            tempName = tn;
            tempScore = ts;
            tempWave = tw;
        }

        SaveScores();
    }

    public bool ScoreQualifies(int score)
    {
        if (scores == null)
        {
            PopulateScoreData();
        }

        // Uses the same strict comparison as AddNewScore, so a true result here means AddNewScore
        // will find a slot.
        for (int i = 0; i < scores.Length; i++)
        {
            if (score > scores[i])
            {
                return true;
            }
        }
        return false;
    }

    public void Show()
    {
        RefreshScores();
        gameObject.SetActive(true);
        NavigatorGame.instance.ForceUpdate();
    }

    public void SaveScores()
    {
        string[] data = new string[names.Length];
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = string.Format("{0}|{1}|{2}", names[i], scores[i], waves[i]);
        }
        PlayerPrefsX.SetStringArray("STScores", data);
        PlayerPrefs.Save();
    }

    public void ClearScores()
    {
        // The row count comes from holder's children rather than from saved data, so the table is
        // resized to match the UI.
        string[] data = new string[holder.childCount];
        names = new string[data.Length];
        waves = new int[data.Length];
        scores = new int[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            names[i] = "Player";
            scores[i] = 0;
            waves[i] = 0;
            data[i] = string.Format("{0}|{1}|{2}", names[i], scores[i], waves[i]);
        }
        PlayerPrefsX.SetStringArray("STScores", data);
        PlayerPrefs.Save();
        RefreshScores();
    }

    // Ports high scores from the old save format
    private void PortOldHighScores()
    {
        string[] data = new string[holder.childCount];
        names = new string[data.Length];
        waves = new int[data.Length];
        scores = new int[data.Length];
        int[] oldScoreData = PlayerPrefsX.GetIntArray("HiScores");
        string[] oldNameData = PlayerPrefsX.GetStringArray("HiNames");

        for (int j = 0; j < data.Length; j++)
        {
            // Old entries past the stored count become default Player rows; the old keys hold no
            // wave data, so every row gets 0 waves.
            if (j < oldScoreData.Length)
            {
                names[j] = oldNameData[j];
                scores[j] = oldScoreData[j];
            }
            else
            {
                names[j] = "Player";
                scores[j] = 0;
            }
            waves[j] = 0;
            data[j] = string.Format("{0}|{1}|{2}", names[j], scores[j], waves[j]);
        }
        // delete old saves
        PlayerPrefs.DeleteKey("HiScores");
        PlayerPrefs.DeleteKey("HiNames");
        // save new scores
        PlayerPrefsX.SetStringArray("STScores", data);
        PlayerPrefs.Save();
        RefreshScores();
    }
}
