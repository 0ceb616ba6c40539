/*
 * Loads scenes through the World fixture, drives controllers or presses named objects, advances
 * the host by frames or seconds, and then checks saved preferences, the active scene, audio and
 * displayed text. PlayerPrefs keys, the mute flag and the static purdyMode flag outlive scene
 * loads, so the order of steps inside each test matters.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    static string Text(string name) => N(name).GetComponent<Text>().text;

    [Fact]
    public void Job01_Consent()
    {
        // Accept saves 1 and Decline saves 0 under AnalyticsPermission; each switch to MainMenu is
        // checked only after one host frame.
        Load("Permission");
        Object.FindObjectOfType<AnalyticsPermissionController>().Accept();
        Host.Frame();
        Assert.Equal((1, "MainMenu"), (PlayerPrefs.GetInt("AnalyticsPermission"), Host.ActiveScene));

        // Deleting the saved choice lets Permission prompt again. The final load shows that once a
        // choice is saved, the scene moves on to MainMenu without even a frame.
        PlayerPrefs.DeleteKey("AnalyticsPermission");
        Load("Permission");
        Object.FindObjectOfType<AnalyticsPermissionController>().Decline();
        Host.Frame();
        Assert.Equal((0, "MainMenu"), (PlayerPrefs.GetInt("AnalyticsPermission"), Host.ActiveScene));

        Load("Permission");
        Assert.Equal("MainMenu", Host.ActiveScene);
    }

    [Fact]
    public void Job02_MainMenu()
    {
        // ClearScores must overwrite all five rows with Player|0|0 and refresh the Holder texts so
        // that each shows only Player or 0.
        PlayerPrefsX.SetStringArray("STScores", "Ace|900|4", "Bo|800|3", "Cy|700|2", "Di|600|1", "Ed|500|1");
        Load("MainMenu");
        var menu = MainMenuController.instance;
        menu.ClearScores();
        Assert.All(N("Holder").GetComponentsInChildren<Text>().Select(t => t.text), t => Assert.Contains(t, new[] { "Player", "0" }));
        Assert.Equal(Enumerable.Repeat("Player|0|0", 5), PlayerPrefsX.GetStringArray("STScores"));

        var nebula = N("Nebula0").GetComponent<SpriteRenderer>();
        // The nebula must still be transparent at 4.8 seconds and tinted by 7.2, so its fade-in
        // starts between those times.
        Host.Run(4.8f);
        Assert.Equal(Color.clear, nebula.color);
        Host.Run(2.4f);
        Assert.NotEqual(Color.clear, nebula.color);

        // Yes and Clear record Accept and Clear. Once Audio.mute is set, No and Yes play nothing,
        // so exactly two clips are recorded.
        var shots = Host.OneShots(menu.GetComponent<AudioSource>());
        menu.ButtonSoundYes();
        menu.ButtonSoundClear();
        Audio.mute = true;
        menu.ButtonSoundNo();
        menu.ButtonSoundYes();
        Assert.Equal(new[] { "Accept", "Clear" }, shots.Select(c => c.name));

        Press("Quit");
        Assert.True(Host.QuitAsked);
        // GoToScene accepts an index, where 0 leads to Permission, or a scene name.
        menu.GoToScene(0);
        Host.Frame();
        Assert.Equal("Permission", Host.ActiveScene);
        Load("MainMenu");
        MainMenuController.instance.GoToScene("Game");
        Host.Frame();
        Assert.Equal("Game", Host.ActiveScene);
    }

    [Fact]
    public void Job03_StoreLinks()
    {
        Load("MainMenu");
        Press("CreditsButton");
        // Android and iPhone each add four URLs with their own prefix. WebGL adds four window.open
        // evaluations instead, and Linux adds four with the third prefix, so with Studio there are
        // 13 URLs. i / 4 maps indices 0-3, 4-7 and 8-11 to the three prefixes, and 16 game presses
        // plus Studio give 17 Accept sounds.
        var platforms = new[] { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer, RuntimePlatform.WebGLPlayer, RuntimePlatform.LinuxPlayer };
        foreach (RuntimePlatform platform in platforms)
        {
            Host.Platform = platform;
            foreach (string game in new[] { "GraffitiGrinder", "SeagullSwipe", "MicroAdventures", "AntibodyAssault" }) Press(game);
        }
        Press("Studio");
        string[] prefixes = { "https://play.google.com/store/apps/", "https://itunes.apple.com/", "http://studio.example/games/" };
        Assert.Equal(13, Host.Urls.Count);
        for (int i = 0; i < 12; i++) Assert.StartsWith(prefixes[i / 4], Host.Urls[i]);
        Assert.All(Host.Evals, e => Assert.Matches(@"^window.open \('http://studio.example/games/[\w-]+','_blank'\)$", e));
        Assert.Equal(4, Host.Evals.Count);
        Assert.Equal(17, Host.OneShots(MainMenuController.instance.GetComponent<AudioSource>()).Count(c => c.name == "Accept"));
    }

    [Fact]
    public void Job04_Sound()
    {
        Load("MainMenu");
        var music = MusicController.instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("Sound: On", Text("Sound"));
        Press("Sound");
        Assert.Equal((true, 1, false, "Sound: Off"), (Audio.mute, PlayerPrefs.GetInt("Mute"), music.isPlaying, Text("Sound")));

        // Clearing the flag before reloading shows that the menu restores mute from the saved Mute
        // key.
        Audio.mute = false;
        Load("MainMenu");
        Assert.True(Audio.mute);
        Assert.False(MusicController.instance.GetComponent<AudioSource>().isPlaying);
        Press("Sound");
        Assert.Equal((false, 0, true, "Sound: On"), (Audio.mute, PlayerPrefs.GetInt("Mute"), MusicController.instance.GetComponent<AudioSource>().isPlaying, Text("Sound")));

        Load("Game", 3);
        var controller = MusicController.instance;
        music = controller.GetComponent<AudioSource>();
        // gameTime is sampled before BossAudio so that ResumeTrack can be checked to continue
        // GameTrack at that position within 0.01 seconds.
        float gameTime = music.time;
        controller.BossAudio();
        Host.Run(1);
        Assert.Equal("BossTrack", music.clip.name);
        Assert.InRange(music.time, 0.95f, 1.05f);
        controller.ResumeTrack();
        Assert.Equal("GameTrack", music.clip.name);
        Assert.InRange(music.time - gameTime, -0.01f, 0.01f);
        controller.PlayTrack(MusicTrack.Dead);
        Assert.Equal(("DeadTrack", true), (music.clip.name, music.isPlaying));
    }

    [Fact]
    public void MutedSoundsPlayNothing()
    {
        Quiet();
        // With mute set, neither the damaged alien nor the explosion may start a source. After
        // unmuting, Assert.Single also confirms that the first explosion never starts late.
        Audio.mute = true;
        var alien = Spawn("Alien", 0, 4).GetComponent<Alien>();
        alien.TakeDamage(1);
        Assert.DoesNotContain(alien.GetComponents<AudioSource>(), s => s.isPlaying);

        GameObject explosion = Spawn("Explosion", 0, 0);
        Host.Frame();
        Assert.False(explosion.GetComponent<AudioSource>().isPlaying);
        Audio.mute = false;
        Spawn("Explosion", 0, 0);
        Host.Frame();
        Assert.Single(All<AudioSource>(), s => s.clip?.name == "Explosion" && s.isPlaying);
    }

    [Fact]
    public void Job05_LocalisedTexts()
    {
        Load("MainMenu");
        Assert.Equal(("Complete", "waves", "Sound: On"), (N("Title").GetComponent<TextMesh>().text, Text("WavesHeader"), Text("Sound")));
        var translations = TranslationManager.instance;
        Host.Language = SystemLanguage.French;
        Assert.Equal(("You survived", "Nope"), (translations.Get("YouSurvived"), translations.Get("Nope")));
        TranslationManager.purdyMode = true;
        Assert.Equal("Yis", translations.Get("On"));
        // purdyMode is static, so it is reset before the game scene is checked.
        TranslationManager.purdyMode = false;

        Load("Game");
        // wavesSurvived is set before the prefab is created, and its text, Wave 3 then Complete,
        // is filled in by the next frame. text == null uses Unity's overloaded equality, which is
        // true once the object has been destroyed, here within 4.1 seconds.
        GameController.wavesSurvived = 3;
        GameObject text = Object.Instantiate(PrefabManager.instance.waveEndText, Vector3.zero, Quaternion.identity);
        Host.Frame();
        Assert.Equal("Wave 3\nComplete", text.GetComponent<TextMesh>().text);
        Host.Run(4.1f);
        Assert.True(text == null);
        N("YouSurvived").SetActive(true);
        Assert.Equal("You survived 3 waves", Text("YouSurvived"));
    }

    [Fact]
    public void Job06_EasterEgg()
    {
        Load("MainMenu");
        GameObject ee = N("ee");
        Press("CreditsButton");
        // Only the tenth Title press activates ee. It starts at x = 10240 / 720 - 2 ≈ 12.22 and y
        // = -8.5, and Vector3 == tolerates the tiny float error.
        for (int i = 0; i < 9; i++) Press("Title");
        Assert.False(ee.activeSelf);
        Press("Title");
        Assert.True(ee.activeSelf);
        Assert.True(new Vector3(8 * 1280 / 720f - 2, -8.5f) == ee.transform.position);

        // By 0.5 seconds ee has risen 2 units. By 1.6 seconds purdyMode is on, the texts use its
        // wording, and Coin is the only clip playing.
        Host.Run(0.5f);
        Assert.Equal(-6.5f, ee.transform.position.y, 3);
        Host.Run(1.1f);
        Assert.True(TranslationManager.purdyMode);
        Assert.Equal(("Dun Did", "wavez", "Noise: Yis"), (N("Title").GetComponent<TextMesh>().text, Text("WavesHeader"), Text("Sound")));
        Assert.Equal("Coin", ee.GetComponents<AudioSource>().Single(s => s.isPlaying).clip.name);
        Host.Run(0.1f);
        Assert.True(N("Coin").transform.localPosition.y > -0.2f);

        // Two seconds later ee is hidden, and both the coin and ee are back at their start
        // positions.
        Host.Run(2);
        Assert.False(ee.activeSelf);
        Assert.True(new Vector3(0, -0.75f, 1) == N("Coin").transform.localPosition);
        Assert.Equal(-8.5f, ee.transform.position.y, 3);
    }

    [Fact]
    public void Job21_SavedArrays()
    {
        Assert.True(PlayerPrefsX.SetBoolArray("b", true, false));
        Assert.True(PlayerPrefsX.SetIntArray("i", 3, -4));
        Assert.True(PlayerPrefsX.SetFloatArray("f", 1.5f, -2));
        Assert.True(PlayerPrefsX.SetStringArray("s", "a b", "c"));
        Assert.True(PlayerPrefsX.SetStringArray("p", '|', "x", "y"));
        PlayerPrefsX.SetVector3("v", new Vector3(1, 2, 3));
        Assert.Equal(new[] { true, false }, PlayerPrefsX.GetBoolArray("b"));
        Assert.Equal(new[] { 3, -4 }, PlayerPrefsX.GetIntArray("i"));
        Assert.Equal(new[] { 1.5f, -2 }, PlayerPrefsX.GetFloatArray("f"));
        Assert.Equal(new[] { "a b", "c" }, PlayerPrefsX.GetStringArray("s"));
        Assert.Equal(new[] { "x", "y" }, PlayerPrefsX.GetStringArray("p", '|'));
        Assert.Equal(new Vector3(1, 2, 3), PlayerPrefsX.GetVector3("v"));

        // An empty array writes nothing and returns false. Missing keys yield the requested count
        // of the default value, while an existing key ignores both and returns its two stored
        // ints. Without a default, a missing array is empty and a missing Vector3 is zero.
        Assert.False(PlayerPrefsX.SetIntArray("empty"));
        Assert.False(PlayerPrefs.HasKey("empty"));
        Assert.Equal(new[] { 7, 7, 7 }, PlayerPrefsX.GetIntArray("none", 7, 3));
        Assert.Equal(new[] { true, true }, PlayerPrefsX.GetBoolArray("none", true, 2));
        Assert.Equal(new[] { "-" }, PlayerPrefsX.GetStringArray("none", "-", 1));
        Assert.Equal(new[] { 3, -4 }, PlayerPrefsX.GetIntArray("i", 0, 5));
        Assert.Empty(PlayerPrefsX.GetFloatArray("none"));
        Assert.Equal(Vector3.zero, PlayerPrefsX.GetVector3("none"));
    }
}
