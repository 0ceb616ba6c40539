using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks up texts by id in Resources/Translations.txt, a tab-separated table whose header row names
/// the languages; the Purdy column replaces them all while purdyMode is on.
/// </summary>
public class TranslationManager : Singleton<TranslationManager>
{
    public static bool purdyMode;

    private Dictionary<string, string[]> rows;
    private string[] languages;

    private void Start()
    {
        // Nothing else refreshes the plain and Sound texts, so every one is set here, inactive ones too.
        TextMeshLocalised[] tmls = Resources.FindObjectsOfTypeAll<TextMeshLocalised>();
        for (int i = 0; i < tmls.Length; i++)
        {
            tmls[i].Refresh();
        }
    }

    private void Load()
    {
        rows = new Dictionary<string, string[]>();
        string[] lines = Resources.Load<TextAsset>("Translations").text.Replace("\r", "").Split('\n');
        languages = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Split('\t');
            if (cells[0].Length > 0)
            {
                rows[cells[0]] = cells;
            }
        }
    }

    public string Get(string id)
    {
        if (rows == null)
        {
            Load();
        }

        string[] row;
        if (!rows.TryGetValue(id, out row))
        {
            return id;
        }

        // The player's language, else English.
        int column = System.Array.IndexOf(languages, purdyMode ? "Purdy" : Application.systemLanguage.ToString());
        if (column < 0)
        {
            column = System.Array.IndexOf(languages, "English");
        }
        return column < row.Length ? row[column] : id;
    }
}
