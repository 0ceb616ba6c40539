/*
 * Drives the game headlessly, as a player would. It registers the scenes, points saved preferences
 * at prefs.json in the working directory, loads scene 0 and accepts the consent prompt if that
 * scene is active. It then opens the saved scores, prints them, goes back and starts a game. In
 * the game it holds one touch at the left of the screen and steps fixed frames until the name
 * entry or the score table shows, or 1200 simulated seconds pass, logging progress every 10
 * seconds. Frame keeps the last seen scene name in scene, and Press and PrintTable find objects
 * through Scenes.named.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The start: plays the engine's part (scenes, frames, touches) and plays the game as a player would.
public static class Program
{
    /// <summary>
    /// Every frame advances simulated time by this fixed step, so the 1200 s cap below is 36000
    /// frames.
    /// </summary>
    const float FrameLength = 1 / 30f;
    /// <summary>
    /// Holds the last scene name Frame has printed, so each scene change is logged once.
    /// </summary>
    static string scene;

    public static int Main()
    {
        Scenes.Register();
        Host.Prefs(Path.Combine(Environment.CurrentDirectory, "prefs.json"));
        Host.Load(0);
        Frame();
        if (Host.ActiveScene == "Permission")
        {
            Console.WriteLine("Consent asked: accepting");
            UnityEngine.Object.FindObjectOfType<AnalyticsPermissionController>().Accept();
            Frame();
        }
        else
        {
            Console.WriteLine("Consent already saved: skipped");
        }

        Press("ScoresButton");
        Frame();
        PrintTable("Saved high scores");
        Press("Back");
        Press("Play");
        Frame();

        // Hold a finger at the left of the screen: the ship flies there and fires until the game is over.
        Host.Touches = new[] { new Vector2(Screen.width * 0.17f, Screen.height / 2f) }.ToList();
        GameObject entry = Scenes.named["NewHighScore"], table = Scenes.named["HighScores"];
        float time = 0, next = 0;
        // Both objects start inactive when the Game scene is built, so the loop runs until one of
        // them is switched on or the time cap is hit.
        while (!entry.activeSelf && !table.activeSelf && time < 1200)
        {
            Frame();
            time += FrameLength;
            // next starts at 0, so the first line prints after the first frame and then once per
            // 10 s of simulated time: 10, 20 and so on.
            if (time >= next)
            {
                next += 10;
                Console.WriteLine($"{time,5:0}s  score {Scenes.named["ScoreText"].GetComponent<Text>().text,-7} waves survived {GameController.wavesSurvived}  health {PlayerHealth.instance.health}");
            }
        }
        // Lifts the finger before the name is entered, so the ship stops steering and firing.
        Host.Touches = new Vector2[0].ToList();
        Console.WriteLine(Scenes.named["YouSurvived"].GetComponent<Text>().text);
        if (entry.activeSelf)
        {
            var field = entry.GetComponentInChildren<InputField>();
            Console.WriteLine($"New high score {ScoreController.score}: name prefilled \"{field.text}\", typing \"Ace\"");
            field.text = "Ace";
            Press("AcceptName");
            Frame();
        }
        PrintTable("High scores");
        return 0;
    }

    static void Frame()
    {
        Host.Frame(FrameLength);
        if (Host.ActiveScene != scene) Console.WriteLine("Scene loaded: " + (scene = Host.ActiveScene));
    }

    /// <summary>
    /// Sends a pointer-down straight to the named object with no raycast or hit test, which reaches
    /// its Press component through IPointerDownHandler. The name resolves to the last object built
    /// under it.
    /// </summary>
    static void Press(string button) =>
        ExecuteEvents.Execute(Scenes.named[button], new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);

    static void PrintTable(string title)
    {
        Console.WriteLine(title + ":");
        foreach (Transform row in Scenes.named["Holder"].transform)
        {
            var cells = row.gameObject.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
            // Each row holds Name, Waves and Score labels in that child order, as ScoreTable
            // builds them, so the indices 0 to 2 match those columns.
            Console.WriteLine($"  {cells[0],-10} {cells[1],3} waves {cells[2],8}");
        }
    }
}
