/*
 * xUnit tests for the player side of the game: touch steering, weapons and their intervals, the
 * power bar and nova, health, pickups, score combos, pause, game over and the saved high-score
 * table. Each test places objects or fingers, steps simulated time through Host, and checks state
 * on either side of a timing boundary. Touch turns world points into screen pixels through the
 * game camera's view, so these checks depend on the camera fit made at scene load. High-score
 * tests seed PlayerPrefs and PlayerPrefsX before Quiet or Load, so the game reads the prepared
 * save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameplayTests : World
{
    // Fingers on the screen at these world points of the game camera.
    static void Touch(params Vector2[] world)
    {
        Camera cam = Camera.main;
        float half = cam.orthographicSize;
        // Each axis is mapped to the view first. For x, x / (half · aspect) runs from −1 to 1
        // across the view, and (… + 1) / 2 turns that into 0 to 1. The camera rect's offset and
        // size then place the value on the screen, so world x = 0 lands in the middle of the view.
        // Passing no points clears all fingers.
        Host.Touches = world.Select(w => new Vector2((cam.rect.x + (w.x / (half * cam.aspect) + 1) / 2 * cam.rect.width) * Screen.width,
            (cam.rect.y + (w.y / half + 1) / 2 * cam.rect.height) * Screen.height)).ToList();
    }

    static Transform Ship => Player.transform;
    /// <summary>
    /// Compares only x and y, so the ship's z is ignored.
    /// </summary>
    static bool At(Vector2 expected) => (Vector2)Ship.position == expected;
    /// <summary>
    /// Reads the weapon's weaponLevel member by name.
    /// </summary>
    static int WeaponLevel => (int)Get(Player.instance.weapon, "weaponLevel");
    /// <summary>
    /// The name of the player's animator controller shows which skin is active, Ship or Samps.
    /// </summary>
    static string Anim => Player.instance.GetComponent<Animator>().runtimeAnimatorController.name;

    [Fact]
    public void Job07_ShipControl()
    {
        Quiet();
        // The ship has not moved after 0.1 s. By 1.1 s it sits 2 units right of the finger, at
        // (−2, 3), and is firing with the gun flash on.
        Touch(new Vector2(-4, 3));
        Host.Run(0.1f);
        Assert.True(At(new Vector2(-8, 0)));
        Host.Run(1);
        Assert.True(At(new Vector2(-2, 3)));
        Assert.True(N("GunFlash").activeSelf);
        Assert.NotEmpty(All<Projectile>());

        // A finger at x = 12 would put the ship at 14, but it stops at 8.
        Touch(new Vector2(12, 3));
        Host.Run(1);
        Assert.True(At(new Vector2(8, 3)));
        // Lifting all fingers stops the firing, and the gun flash goes out within 0.2 s.
        Touch();
        Host.Run(0.2f);
        Assert.False(N("GunFlash").activeSelf);

        Host.Set(PlayerHealth.instance, "shielded", false);
        // After death, touches no longer move the ship.
        PlayerHealth.instance.Die();
        Touch(new Vector2(-4, 3));
        Host.Run(0.5f);
        Assert.True(At(new Vector2(8, 3)));
    }

    [Fact]
    public void Job08_Weapons()
    {
        Quiet();
        Host.Run(0.2f);
        // One shot at the start makes exactly one projectile.
        Player.instance.weapon.Shoot();
        Assert.Single(All<Projectile>());

        GameObject alien = Spawn("Alien", -3, 5), enemyBullet = Spawn("EnemyBullet", -3, -5);
        // One point past level 3 grants the nova. Activating it sets weapon level 3 and creates
        // one NovaBomb, which kills the alien and removes the enemy bullet in the next frame.
        PlayerPower.instance.SetLevel(3);
        PlayerPower.instance.Increment(1);
        PlayerPower.instance.Activate();
        Assert.Equal(3, WeaponLevel);
        Assert.Single(All<NovaBomb>());
        Host.Frame();
        Assert.True(alien.GetComponent<Alien>().dead);
        Assert.True(enemyBullet == null);

        Host.Run(1.1f);
        GameObject[] aliens = { Spawn("Alien", -4, 0), Spawn("Alien", 10, 0) };
        enemyBullet = Spawn("EnemyBullet", 2, 0);
        // At weapon level 3 one shot fires three projectiles, one rocket and one laser. The laser
        // is parented to the ship, clears both aliens and the bullet in one frame, and follows the
        // ship when it moves.
        Player.instance.weapon.Shoot();
        Assert.Equal((3, 1, 1), (All<Projectile>().Length, All<Rocket>().Length, All<PlayerLaser>().Length));
        Host.Frame();
        PlayerLaser laser = All<PlayerLaser>().Single();
        Assert.Equal(Ship, laser.transform.parent);
        Assert.All(aliens, a => Assert.True(a.GetComponent<Alien>().dead));
        Assert.True(enemyBullet == null);
        Ship.position = new Vector3(-8, -3);
        Assert.Equal(-3, laser.transform.position.y, 3);
    }

    [Fact]
    public void WeaponsKeepTheirIntervalsAndRocketPattern()
    {
        Quiet();
        PlayerPower.instance.SetLevel(3);
        PlayerPower.instance.Activate();
        Host.Run(1.1f);
        var rockets = new System.Collections.Generic.List<Rocket>();
        // Shots 0.31 s apart each add exactly one rocket. Single finds it as the one not yet
        // listed, which also requires the earlier rockets to still exist.
        for (int i = 0; i < 4; i++)
        {
            if (i > 0) Host.Run(0.31f);
            Player.instance.weapon.Shoot();
            rockets.Add(All<Rocket>().Single(r => !rockets.Contains(r)));
        }
        // The rockets alternate down and up; the first pair has lerpSpeed 5 and the second pair
        // 2.5.
        Assert.Equal(new[] { -1, 1, -1, 1 }, rockets.Select(r => r.yDir));
        Assert.Equal(new[] { 5f, 5, 2.5f, 2.5f }, rockets.Select(r => r.lerpSpeed));
        Assert.True(rockets[0].GetComponent<Rigidbody2D>().velocity.y < 0 && rockets[1].GetComponent<Rigidbody2D>().velocity.y > 0);

        int projectiles = All<Projectile>().Length, lasers = All<PlayerLaser>().Length;
        // An immediate further shot adds nothing. A shot 0.21 s later adds two projectiles but no
        // rocket.
        Player.instance.weapon.Shoot();
        Assert.Equal((projectiles, 4, lasers), (All<Projectile>().Length, All<Rocket>().Length, All<PlayerLaser>().Length));
        Host.Run(0.21f);
        Player.instance.weapon.Shoot();
        Assert.Equal((projectiles + 2, 4), (All<Projectile>().Length, All<Rocket>().Length));
    }

    [Fact]
    public void Job09_Power()
    {
        Quiet();
        var power = PlayerPower.instance;
        // The power bar's Image array, read by field name.
        Image[] bars = (Image[])Get(PowerBarUI.instance, "bars");
        Animator button = N("PowerButton").GetComponent<Animator>();
        // A coin counts as 1 of 20 and fills the first bar to 0.05. Nineteen more points fill it
        // to exactly 1 without spilling into the second bar, and the bar and button report ready.
        Spawn("Coin", -8, 0);
        Host.Frame();
        Assert.Equal(0.05f, bars[0].fillAmount, 3);
        for (int i = 0; i < 19; i++) power.Increment(1);
        Assert.Equal((1f, 0f, true, true), (bars[0].fillAmount, bars[1].fillAmount, bars[0].GetComponent<Animator>().GetBool("Enabled"), button.GetBool("Ready")));

        // Pressing the button spends the bar: weapon level 1 with a PowerUpEffect on the ship. The
        // effect lasts more than 2.8 s and less than 3.4 s.
        Press("PowerButton");
        Assert.Equal(1, WeaponLevel);
        Assert.False(button.GetBool("Ready"));
        Assert.Single(All<TimedDestroy>(), t => t.name == "PowerUpEffect(Clone)" && t.transform.parent == Ship);
        Host.Run(2.8f);
        Assert.Equal(1, WeaponLevel);
        Host.Run(0.6f);
        Assert.Equal(0, WeaponLevel);
    }

    [Fact]
    public void PowerCarriesOverGivesBonusAndDropsCoins()
    {
        Quiet();
        var power = PlayerPower.instance;
        // 25 points make one full level of 20 plus 5 toward the next.
        power.Increment(25);
        Assert.Equal((1, 5), ((int)Get(power, "level"), (int)Get(power, "currentLevelProgress")));

        // At level 3 one more point grants the nova, shows the orb and pays a 100-point bonus with
        // its floating text.
        power.SetLevel(3);
        power.Increment(1);
        Assert.Equal((100, true, true), (ScoreController.score, power.hasNova, N("Orb").GetComponent<Image>().enabled));
        Assert.Contains(All<TextMesh>(), t => t.text == "Bonus + 100");
        power.Activate();
        Assert.Equal(3, WeaponLevel);
        Assert.Single(All<NovaBomb>());
        Assert.False(N("Orb").GetComponent<Image>().enabled);
        Host.Run(10);
        power.SetLevel(1);
        power.Activate();
        Assert.Equal(1, WeaponLevel);
        // Activating at level 1 gives weapon level 1. The following 3.5 s outlast it, since
        // Job09_Power shows such a power ends by 3.4 s.
        Host.Run(3.5f);

        Host.Set(PlayerHealth.instance, "shielded", false);
        power.SetLevel(2);
        power.Increment(5);
        // A hit while holding level 2 and 5 points resets the level to 0 and scatters 22 coins,
        // each with an enabled ColliderDelay. All their colliders are off after the next frame.
        PlayerHealth.instance.TakeDamage();
        Assert.Equal(0, (int)Get(power, "level"));
        var coins = All<ColliderDelay>();
        Assert.Equal(22, coins.Length);
        Assert.All(coins, c => Assert.True(c.enabled));
        Host.Frame();
        Assert.All(coins, c => Assert.False(c.GetComponent<Collider2D>().enabled));
    }

    [Fact]
    public void Job10_Health()
    {
        Load("Game");
        // Spawning is stopped so that only the test's own hits and pickup change health.
        EnemySpawnerSpawner.instance.StopSpawning();
        var health = PlayerHealth.instance;
        Animator energy = N("EnergySprite").GetComponent<Animator>();
        Image warning = N("WarningLeft").GetComponent<Image>();
        // A hit costs one point, flashes the ship and updates the energy display, and the camera
        // shakes in the next frame.
        health.TakeDamage();
        Assert.Equal((2, 1f, 2), (health.health, Player.instance.GetComponent<Renderer>().material.GetFloat("_FlashAmount"), energy.GetInteger("Health")));
        Host.Frame();
        Assert.False(Camera.main.transform.position == new Vector3(0, 0, -10));
        // A second hit 0.9 s after the first is ignored, and the camera is back at rest by 1 s. A
        // hit after that counts, and at 1 health the warning is no longer white.
        Host.Run(0.9f);
        health.TakeDamage();
        Assert.Equal(2, health.health);
        Host.Run(0.1f);
        Assert.True(Camera.main.transform.position == new Vector3(0, 0, -10));
        health.TakeDamage();
        Host.Run(0.5f);
        Assert.Equal(1, health.health);
        Assert.NotEqual(Color.white, warning.color);

        // A health pickup restores one point and turns the warning white again.
        Spawn("HealthPickup", -8, 0);
        Host.Frame();
        Assert.Equal((2, Color.white), (health.health, warning.color));
        Host.Run(1);
        // Two points of damage at 2 health kill the player, and the music stops at once. A
        // FadeColorIn appears between 1.9 s and 2.1 s, together with the dead track.
        health.TakeDamage(2);
        var music = MusicController.instance.GetComponent<AudioSource>();
        Assert.False(music.isPlaying);
        Host.Run(1.9f);
        Assert.Empty(All<FadeColorIn>());
        Host.Run(0.2f);
        Assert.Single(All<FadeColorIn>());
        Assert.Equal(("DeadTrack", true), (music.clip.name, music.isPlaying));
    }

    [Fact]
    public void Job11_Pickups()
    {
        Quiet();
        // The Samps pickup switches the ship's skin for less than 20.1 s.
        Spawn("Samps", -8, 0);
        Host.Frame();
        Assert.Equal("Samps", Anim);
        Host.Run(20.1f);
        Assert.Equal("Ship", Anim);
        GameObject samps = Spawn("Samps", -4, 0);
        // A player bullet at the pickup's spot also collects it, removing the pickup and switching
        // the skin.
        Spawn("Bullet", -4, 0);
        Host.Frame();
        Assert.Equal("Samps", Anim);
        Assert.True(samps == null);

        GameObject coin = Spawn("Coin", -6, 0);
        // A coin to the ship's right is collected within 0.5 s for one power point. A health
        // pickup then leaves health at 3 and the score at 1000.
        Host.Run(0.5f);
        Assert.True(coin == null);
        Assert.Equal(1, (int)Get(PlayerPower.instance, "currentLevelProgress"));
        GameObject pickup = Spawn("HealthPickup", -6, 0.5f);
        Host.Run(0.5f);
        Assert.Equal((true, 3, 1000), (pickup == null, PlayerHealth.instance.health, ScoreController.score));

        coin = Spawn("Coin", 5, 5);
        // Enabling ColliderDelay turns the coin's collider off in the next frame and back on by
        // 0.55 s.
        coin.GetComponent<ColliderDelay>().enabled = true;
        Host.Frame();
        Assert.False(coin.GetComponent<Collider2D>().enabled);
        Host.Run(0.55f);
        Assert.True(coin.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void Job15_ScoreAndCombo()
    {
        // The 999 is set before Quiet and must not show: the score text starts at 0.
        ScoreController.Set(999);
        Quiet();
        Assert.Equal("0", N("ScoreText").GetComponent<Text>().text);
        // Five one-hit kills total 600, and at least one is paid at the doubled rate shown as "100
        // x 2".
        for (int i = 0; i < 5; i++) Spawn("Alien", 0, 4).GetComponent<Alien>().TakeDamage(1);
        Assert.Equal((600, "600"), (ScoreController.score, N("ScoreText").GetComponent<Text>().text));
        Assert.Contains(All<TextMesh>(), t => t.text == "100 x 2");

        // A combo of 2 lasts past 4.9 s and drops to 1 by 5.1 s, so the next kill pays a single
        // 100.
        Host.Run(4.9f);
        Assert.Equal(2, ComboController.instance.combo);
        Host.Run(0.2f);
        Assert.Equal(1, ComboController.instance.combo);
        Spawn("Alien", 0, 4).GetComponent<Alien>().TakeDamage(1);
        Assert.Equal(700, ScoreController.score);

        // A hit to the unshielded player resets a raised combo to 1.
        ComboController.instance.Increase(3);
        Host.Set(PlayerHealth.instance, "shielded", false);
        PlayerHealth.instance.TakeDamage();
        Assert.Equal(1, ComboController.instance.combo);
    }

    [Fact]
    public void Job16_Pause()
    {
        Quiet();
        Host.Run(0.3f);
        Touch(new Vector2(-4, 3));
        // Pause sets timeScale to 0 and swaps the buttons, and the ship ignores the finger for the
        // 0.5 s it stays paused.
        Press("PauseButton");
        Assert.Equal((0f, true, false), (Time.timeScale, N("ResumeButton").activeSelf, N("PauseButton").activeSelf));
        Host.Run(0.5f);
        Assert.True(At(new Vector2(-8, 0)));
        // After resuming, the ship still holds (−8, 0) at 0.2 s and reaches (−2, 3) by 1.2 s.
        Press("ResumeButton");
        Assert.Equal(1f, Time.timeScale);
        Host.Run(0.2f);
        Assert.True(At(new Vector2(-8, 0)));
        Host.Run(1);
        Assert.True(At(new Vector2(-2, 3)));
    }

    [Fact]
    public void Job17_GameOverAndHighScores()
    {
        // A saved name set before Quiet fills in the entry field.
        PlayerPrefs.SetString("Name", "Zed");
        Quiet();
        N("Coin").AddComponent<NewHighScoreEntry>(); // a prefab asset beside the scene's entry is never the singleton
        ScoreController.Add(700);
        GameController.wavesSurvived = 2;
        // Game over switches to the dead track at once and shows the new-high-score panel between
        // 0.9 s and 1.1 s.
        GameController.instance.GameOver();
        Assert.Equal("DeadTrack", MusicController.instance.GetComponent<AudioSource>().clip.name);
        Host.Run(0.9f);
        Assert.False(N("NewHighScore").activeSelf);
        Host.Run(0.2f);
        var field = N("NameField").GetComponent<InputField>();
        Assert.Equal((true, "Zed", "You survived 2 waves"), (N("NewHighScore").activeSelf, field.text, N("YouSurvived").GetComponent<Text>().text));

        field.text = "Ace";
        // The entry is saved as name|score|waves at the top of STScores, and the name is stored
        // for next time. The table row shows name, waves and score in that order.
        Press("AcceptName");
        Assert.Equal("Ace|700|2", PlayerPrefsX.GetStringArray("STScores")[0]);
        Assert.Equal((false, true, "Ace"), (N("NewHighScore").activeSelf, N("HighScores").activeSelf, PlayerPrefs.GetString("Name")));
        Assert.Equal(new[] { "Ace", "2", "700" }, N("Row0").GetComponentsInChildren<Text>().Select(t => t.text));

        // Scene changes happen at the end of a frame, hence the Host.Frame. Both ways of leaving
        // must bring timeScale back from 0 to 1.
        Time.timeScale = 0;
        UIController.instance.ReloadScene();
        Host.Frame();
        Assert.Equal(("Game", 1f), (Host.ActiveScene, Time.timeScale));
        Time.timeScale = 0;
        UIController.instance.GoToScene("MainMenu");
        Host.Frame();
        Assert.Equal(("MainMenu", 1f), (Host.ActiveScene, Time.timeScale));
    }

    [Fact]
    public void HighScoreTableRanksAndPortsLegacySaves()
    {
        PlayerPrefsX.SetStringArray("STScores", "A|500|1", "B|400|1", "C|300|1", "D|200|1", "E|100|1");
        Quiet();
        var table = HighScoreController.instance;
        // A score must beat the lowest entry, 100, to qualify; equalling it is not enough.
        Assert.False(table.ScoreQualifies(100));
        Assert.True(table.ScoreQualifies(101));
        // A new 400 ties B and goes below it, and E, the fifth entry, drops off.
        table.AddNewScore("T", 400, 3);
        Assert.Equal(new[] { "A|500|1", "B|400|1", "T|400|3", "C|300|1", "D|200|1" }, PlayerPrefsX.GetStringArray("STScores"));
        // A score of 50 does not qualify, so the table shows without the entry panel.
        UIController.instance.ShowHighScores(50);
        Assert.Equal((true, false), (N("HighScores").activeSelf, N("NewHighScore").activeSelf));

        var field = N("NameField").GetComponent<InputField>();
        // A second Show keeps text the player has already typed.
        NewHighScoreEntry.instance.Show(450);
        field.text = "X";
        NewHighScoreEntry.instance.Show(460);
        Assert.Equal("X", field.text);

        // With STScores gone, loading the Game scene turns the old HiScores and HiNames arrays
        // into name|score|0 entries. The list is padded to five with Player|0|0, and both old keys
        // are deleted.
        PlayerPrefs.DeleteKey("STScores");
        PlayerPrefsX.SetIntArray("HiScores", 900, 800);
        PlayerPrefsX.SetStringArray("HiNames", "Old1", "Old2");
        Load("Game");
        Assert.True(HighScoreController.instance.ScoreQualifies(1));
        Assert.Equal(new[] { "Old1|900|0", "Old2|800|0", "Player|0|0", "Player|0|0", "Player|0|0" }, PlayerPrefsX.GetStringArray("STScores"));
        Assert.False(PlayerPrefs.HasKey("HiScores") || PlayerPrefs.HasKey("HiNames"));
    }
}
