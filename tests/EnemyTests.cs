/*
 * xUnit tests that drive enemies, obstacles, waves, the boss, gamepad menus, camera fit and
 * background effects. Each test spawns prefabs or loads a scene, steps simulated time with
 * Host.Run or Host.Frame, and checks state in between. Spawn, Load, Quiet, N, All and Get come
 * from World, and Host sets input, screen size and named fields. The time steps are the contract:
 * a check just before and just after a boundary, such as 1.8 s then 2.0 s for the first spawner,
 * fixes when an event happens. Changing a delay in the game means moving these steps with it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnemyTests : World
{
    /// <summary>
    /// Spawns the named prefab at (x, y) and returns its T component, so a test can set public
    /// tuning fields such as speed before the first time step.
    /// </summary>
    static T Make<T>(string prefab, float x, float y) where T : Component => Spawn(prefab, x, y).GetComponent<T>();
    /// <summary>
    /// Reads the enemy's health member by name; the cast to int requires that member to hold an
    /// int.
    /// </summary>
    static int Health(EnemyBase enemy) => (int)Get(enemy, "health");
    /// <summary>
    /// Looked up again on every read, so it reflects spawners made or destroyed since the last
    /// check and is null while none exists.
    /// </summary>
    static GameObject Spawner => GameObject.FindGameObjectWithTag("EnemySpawner");

    [Fact]
    public void Job12_Enemies()
    {
        Quiet();
        var alien = Make<Alien>("Alien", 10, 0);
        // Moving left at 6 units a second for 0.3 s gives x = 10 − 1.8 = 8.2, and y = sin(1.5)
        // checks the wave motion in the same step.
        alien.speed = 6;
        Host.Run(0.3f);
        Assert.True(new Vector3(8.2f, Mathf.Sin(1.5f)) == alien.transform.position);
        // One point of damage kills the alien: it turns off its collider, switches to the Explode
        // controller, leaves exactly one ColliderDelay in the scene, and is gone within 0.8 s.
        alien.TakeDamage(1);
        Assert.Equal((true, false, "Explode"), (alien.dead, alien.GetComponent<Collider2D>().enabled, alien.GetComponent<Animator>().runtimeAnimatorController.name));
        Assert.Single(All<ColliderDelay>());
        Host.Run(0.8f);
        Assert.True(alien == null);

        // An alien leaving past the left edge (x goes from −21.5 to −23.3 in 0.3 s) must be
        // removed without adding to the score.
        int score = ScoreController.score;
        var leaving = Make<Alien>("Alien", -21.5f, 0);
        leaving.speed = 6;
        Host.Run(0.3f);
        Assert.True(leaving == null);
        Assert.Equal(score, ScoreController.score);

        // The target's sinAmplitude of 0 keeps it on y = 3, the kamikaze's row, while the shooter
        // sits below on y = −3.
        var kamikaze = Make<Kamikaze>("Kamikaze", 5, 3);
        var target = Make<Alien>("Alien", -12, 3);
        target.sinAmplitude = 0;
        var shooter = Make<Shooter>("Shooter", 5, -3);
        // After 1.05 s the shooter has fired exactly one enemy bullet, and one second later it
        // moves right at 10 units a second.
        Host.Run(1.05f);
        Assert.Single(All<Transform>(), t => t.name == "EnemyBullet(Clone)");
        Host.Run(1);
        Assert.Equal(new Vector2(10, 0), shooter.GetComponent<Rigidbody2D>().velocity);
        // The damage finishes neither the kamikaze nor its target at once; within 0.5 s the alien
        // on its row is dead, and the score is still unchanged.
        kamikaze.TakeDamage(5);
        Assert.False(target.dead || kamikaze.dead);
        Host.Run(0.5f);
        Assert.True(target.dead);
        Assert.Equal(score, ScoreController.score);

        var sticker = Make<Sticker>("Sticker", 0, -4);
        // Three hits with the default damage kill the sticker, which leaves exactly one
        // Collectable.
        for (int i = 0; i < 3; i++) sticker.TakeDamage();
        Assert.True(sticker.dead);
        Assert.Single(All<Collectable>());
    }

    [Fact]
    public void MineBlastKillsEnemiesInRadiusAndHurtsThePlayer()
    {
        Quiet();
        // The shield is dropped so that the blast's damage to the player shows in health.
        Host.Set(PlayerHealth.instance, "shielded", false);
        var mine = Make<Mine>("Mine", -5, 0);
        var near = Make<Alien>("Alien", -4, 0);
        var far = Make<Alien>("Alien", -1, 0);
        // otherLayer is only 1.5 units from the mine, nearer than far at 4 units, but is moved to
        // layer 0. Its survival shows the blast picks targets by layer as well as by distance.
        var otherLayer = Make<Alien>("Alien", -5, 1.5f);
        otherLayer.gameObject.layer = 0;
        // The first frame starts the fuse: the mine flashes fully and its first child is switched
        // off.
        Host.Frame();
        Assert.Equal(1f, mine.GetComponent<Renderer>().material.GetFloat("_FlashAmount"));
        Assert.False(mine.transform.GetChild(0).gameObject.activeSelf);
        // The mine has not gone off after 0.5 s but has by 0.7 s. By then near, 1 unit away, is
        // dead, far is not, and the player is left at 2 health.
        Host.Run(0.5f);
        Assert.False(mine.dead);
        Host.Run(0.2f);
        Assert.Equal((true, true, false, false, 2), (mine.dead, near.dead, far.dead, otherLayer.dead, PlayerHealth.instance.health));
    }

    [Fact]
    public void ObstaclesRunTheirCourse()
    {
        Quiet();
        // The eye group spawns at x = 13; after 1.5 s its two children stand at x = −13 and 13,
        // one at each side of the view.
        GameObject group = Spawn("EyeWave", 13, 0);
        var eye = group.GetComponentInChildren<EyeLaser>();
        var beam = group.GetComponentInChildren<LineRenderer>();
        Host.Run(1.5f);
        Assert.Equal((-13f, 13f), (eye.transform.GetChild(0).position.x, eye.transform.GetChild(1).position.x));
        // The beam is still off at 2.25 s and on with its collider at 2.6 s. It is off again at
        // 3.6 s, and the group has destroyed itself by 5.4 s.
        Assert.False(beam.enabled || beam.GetComponent<Collider2D>().enabled);
        Host.Run(0.75f);
        Assert.False(beam.enabled);
        Host.Run(0.35f);
        Assert.True(beam.enabled && beam.GetComponent<Collider2D>().enabled);
        Host.Run(1);
        Assert.False(beam.enabled || beam.GetComponent<Collider2D>().enabled);
        Host.Run(1.8f);
        Assert.True(group == null);

        // Within 0.2 s child 0 of the ring wave gains eight children, each 3 units from its centre
        // in the plane to three decimals, and the ring then drifts left.
        var ring = Spawn("RingWave", 13, 0).transform.GetChild(0);
        Host.Run(0.2f);
        Assert.Equal(8, ring.childCount);
        Assert.All(ring.Cast<Transform>(), a => Assert.Equal(3, ((Vector2)(a.position - ring.position)).magnitude, 3));
        float x = ring.position.x;
        Host.Run(0.5f);
        Assert.True(ring.position.x < x);

        var rock = Make<Asteroid>("Rock", 0, 4);
        var asteroid = Make<Asteroid>("Asteroid", 0, -4);
        // A single 5-point hit leaves the rock at 1 health instead of killing it, while the
        // asteroid needs two 1-point hits.
        rock.TakeDamage(5);
        asteroid.TakeDamage(1);
        Assert.Equal((1, false, 1, false), (Health(rock), rock.dead, Health(asteroid), asteroid.dead));
        asteroid.TakeDamage(1);
        Assert.True(asteroid.dead);
    }

    [Fact]
    public void Job13_Waves()
    {
        Load("Game");
        Host.Set(PlayerHealth.instance, "shielded", true);
        // The first enemy spawner appears between 1.8 s and 2.0 s after the Game scene loads, as a
        // SpawnerA clone on wave 0.
        Host.Run(1.8f);
        Assert.Null(Spawner);
        Host.Run(0.2f);
        var spawner = Spawner.GetComponent<EnemySpawner>();
        Assert.Equal(("SpawnerA(Clone)", 0), (spawner.name, spawner.currentWave));
        // By 4.1 s wave 0 has placed five aliens and five shooters under the spawner, plus one
        // WaveMarkerCheck.
        Host.Run(2.1f);
        Assert.Equal(5, spawner.GetComponentsInChildren<Alien>().Length);
        Assert.Equal(5, spawner.GetComponentsInChildren<Shooter>().Length);
        Assert.Single(All<WaveMarkerCheck>());
        // Wave 0 ends between 9.5 s and 10.1 s. The change to wave 1 removes the WaveMarkerCheck,
        // and half a second later wave 1 has one kamikaze and one sticker.
        Host.Run(5.4f);
        Assert.Equal(0, spawner.currentWave);
        Host.Run(0.6f);
        Assert.Equal(1, spawner.currentWave);
        Assert.Empty(All<WaveMarkerCheck>());
        Host.Run(0.5f);
        Assert.Single(spawner.GetComponentsInChildren<Kamikaze>());
        Assert.Single(spawner.GetComponentsInChildren<Sticker>());
    }

    [Fact]
    public void EveryThirdSpawnIsAnObstacleWaveUntilStopped()
    {
        Load("Game", 2.1f);
        var director = EnemySpawnerSpawner.instance;
        // The spawner already present counts as one, so spawns 1 and 2 raise the EnemySpawner
        // count to 2 and 3. Spawn 3 adds an IncrementSpawner obstacle wave instead, leaving the
        // count at 3.
        for (int i = 1; i <= 3; i++)
        {
            director.Spawn();
            Host.Run(3.1f);
            Assert.Equal(i == 3 ? 1 : 0, All<IncrementSpawner>().Length);
            Assert.Equal(i == 3 ? 3 : i + 1, All<EnemySpawner>().Length);
        }
        var obstacle = All<IncrementSpawner>().Single();
        // Destroying every child of the obstacle wave makes it remove itself within 3.2 s, and the
        // next enemy spawner follows, giving 4.
        foreach (Transform child in obstacle.transform) Object.Destroy(child.gameObject);
        Host.Run(3.2f);
        Assert.True(obstacle == null);
        Assert.Equal(4, All<EnemySpawner>().Length);

        // After StopSpawning, a further Spawn call adds nothing.
        director.StopSpawning();
        director.Spawn();
        Host.Run(3.2f);
        Assert.Equal(4, All<EnemySpawner>().Length);
    }

    [Fact]
    public void Job14_Boss()
    {
        Load("Game");
        Host.Set(PlayerHealth.instance, "shielded", true);
        var waves = N("SpawnerA").GetComponent<EnemySpawner>().waves;
        // The spawner keeps only its third wave, after which a boss is found by 2.1 s.
        N("SpawnerA").GetComponent<EnemySpawner>().waves = new[] { waves[2] };
        var music = MusicController.instance.GetComponent<AudioSource>();
        Host.Run(1.9f);
        // This is the game track's position just before the boss arrives; the final check requires
        // the track to resume 0.1 to 0.5 s past it.
        float gameTime = music.time;
        Host.Run(0.2f);
        var boss = Object.FindObjectOfType<Boss>();
        Assert.True(boss.transform.position == Vector3.zero);
        // A first boss (spawnCount 1) starts at the origin with 40 health, four turrets under
        // child 0, the boss track playing and its collider off. By 4.1 s the boss and all its
        // turrets can be hit.
        Assert.Equal((1, 40, 4, "BossTrack", false), (Boss.spawnCount, Health(boss), boss.transform.GetChild(0).childCount, music.clip.name, boss.GetComponent<Collider2D>().enabled));
        Host.Run(2);
        var turrets = boss.GetComponentsInChildren<BossTurret>();
        Assert.True(boss.GetComponent<Collider2D>().enabled && turrets.All(t => t.GetComponent<Collider2D>().enabled));
        Host.Run(4);
        Assert.Contains(All<Transform>(), t => t.name == "EnemyBullet(Clone)");

        // Killing the four turrets takes the boss from 40 to 20 health. About a second later one
        // BossLaser exists and the animator is frozen at speed 0.
        foreach (BossTurret turret in turrets) turret.SendMessage("Die");
        Assert.Equal(20, Health(boss));
        Host.Run(1.1f);
        Assert.Single(All<BossLaser>());
        Assert.Equal(0f, boss.GetComponent<Animator>().speed);
        Host.Run(1.8f);
        // The shield is off only for the 0.2 s in which the laser must cost the player a point,
        // leaving 2. The animator runs again a second later.
        Host.Set(PlayerHealth.instance, "shielded", false);
        Host.Run(0.2f);
        Assert.Equal(2, PlayerHealth.instance.health);
        Host.Run(1);
        Assert.Equal(1f, boss.GetComponent<Animator>().speed);
        Host.Set(PlayerHealth.instance, "shielded", true);

        // The last 20 points end the fight. Within 1.3 s a wave is counted, the game track
        // returns, the spawner is gone, and the wave-complete text and a nebula colour appear. A
        // new spawner follows within 3.1 s more.
        boss.SendMessage("TakeDamage", 20);
        Host.Run(1.3f);
        Assert.Equal((1, "GameTrack", true), (GameController.wavesSurvived, music.clip.name, Spawner == null));
        Assert.InRange(music.time - gameTime, 0.1f, 0.5f);
        Assert.Contains(All<TextMesh>(), t => t.text == "Wave 1\nComplete");
        Assert.NotEqual(Color.clear, (Color)Get(NebulaColorControl.instance, "currentColor"));
        Host.Run(3.1f);
        Assert.NotNull(Spawner);
    }

    [Fact]
    public void BossStrengthDeathSequenceAndRetreat()
    {
        Quiet();
        // Each tuple gives, for a spawnCount, the expected turret count, health and whether the
        // turrets start stopped. Count 2 gives 6, 60 and moving; count 3 gives 8, 75 and stopped;
        // count 5 gives 16, 125 and moving.
        foreach (var (count, turrets, health, stopped) in new[] { (2, 6, 60, false), (3, 8, 75, true), (5, 16, 125, false) })
        {
            Boss.spawnCount = count;
            var strong = Make<Boss>("Boss", 0, 0);
            // One frame is enough for the boss to build its turrets and set its health from
            // spawnCount.
            Host.Frame();
            var made = strong.GetComponentsInChildren<BossTurret>();
            Assert.Equal((turrets, health), (made.Length, Health(strong)));
            Assert.All(made, t => Assert.Equal(stopped, t.stop));
            Object.Destroy(strong.gameObject);
        }

        Boss.spawnCount = 1;
        var boss = Make<Boss>("Boss", 0, 0);
        Host.Run(2.1f);
        var ring = boss.GetComponentsInChildren<BossTurret>();
        // A killed first boss takes its turrets down in sequence: three by 0.25 s and all four by
        // 0.45 s, before any FadeColorIn exists. The wave is only counted between 0.45 s and 1.65
        // s.
        boss.TakeDamage(40);
        Host.Run(0.25f);
        Assert.Equal((3, 0), (ring.Count(t => t.dead), All<FadeColorIn>().Length));
        Host.Run(0.2f);
        Assert.Equal(4, ring.Count(t => t.dead));
        Assert.Equal(0, GameController.wavesSurvived);
        Host.Run(1.2f);
        Assert.Equal(1, GameController.wavesSurvived);

        var idle = Make<Boss>("Boss", 0, 0);
        Host.Run(2.1f);
        // When the player dies while a boss is present, the boss switches to BossIdle, stops its
        // turrets, and moves off to the right without dying.
        PlayerHealth.instance.Die();
        Assert.Equal("BossIdle", idle.GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.All(idle.GetComponentsInChildren<BossTurret>(), t => Assert.True(t.stop));
        Host.Run(1.5f);
        Assert.True(idle.transform.position.x > 3 && !idle.dead);
    }

    [Fact]
    public void Job18_GamepadMenus()
    {
        Load("MainMenu");
        var nav = Object.FindObjectOfType<NavigatorMainMenu>();
        Color Tint(string item) => N(item).GetComponent<Image>().color;
        // The axis is held for one frame and then set back to 0 for one frame, so every call
        // counts as a single separate push.
        void Stick(string axis, float value) { Host.Axis(axis, value); Host.Frame(); Host.Axis(axis, 0); Host.Frame(); }
        // Releases without a further frame, so the next step's frame already sees the button up.
        void Button(string button) { Host.Press(button); Host.Frame(); Host.Release(button); }

        // The first push turns on controller mode and highlights Play. Up then moves to
        // CreditsButton, and right followed by down reaches ScoresButton.
        Stick("Vertical", -1);
        Assert.True(NavigatorBase.usingController);
        Assert.Equal(Color.yellow, Tint("Play"));
        Stick("Vertical", 1);
        Assert.Equal((Color.white, Color.yellow), (Tint("Play"), Tint("CreditsButton")));
        Stick("Horizontal", 1);
        Stick("Vertical", -1);
        Assert.Equal(Color.yellow, Tint("ScoresButton"));

        // Accept opens the scores screen (currentScreen 1) with Clear highlighted. Cancel returns
        // home with ScoresButton highlighted again.
        Button("Accept");
        Assert.Equal((false, true, 1), (N("Home").activeSelf, N("Scores").activeSelf, (int)Get(nav, "currentScreen")));
        Assert.Equal(Color.yellow, Tint("Clear"));
        Button("Cancel");
        Assert.Equal((true, false, 0), (N("Home").activeSelf, N("Scores").activeSelf, (int)Get(nav, "currentScreen")));
        Assert.Equal(Color.yellow, Tint("ScoresButton"));

        // Mouse movement leaves controller mode and clears the highlight.
        Host.Axis("MouseX", 1);
        Host.Frame();
        Assert.False(NavigatorBase.usingController);
        Assert.Equal(Color.white, Tint("ScoresButton"));
    }

    [Fact]
    public void GameNavigatorFollowsTheGameOverScreens()
    {
        Quiet();
        var nav = NavigatorGame.instance;
        // Showing high scores for 100 points and pressing Accept moves the navigator to screen 1,
        // with the name field highlighted.
        UIController.instance.ShowHighScores(100);
        Host.Press("Accept");
        Host.Frame();
        Host.Release("Accept");
        Assert.Equal(1, (int)Get(nav, "currentScreen"));
        Assert.Equal(Color.yellow, N("NameField").GetComponent<Image>().color);
        // The down push and Accept land in separate frames. Together they confirm the name and
        // move to screen 2, the table, with Retry highlighted.
        Host.Axis("Vertical", -1);
        Host.Frame();
        Host.Axis("Vertical", 0);
        Host.Press("Accept");
        Host.Frame();
        Assert.Equal((true, 2), (N("HighScores").activeSelf, (int)Get(nav, "currentScreen")));
        Assert.Equal(Color.yellow, N("Retry").GetComponent<Image>().color);

        // A mouse click also leaves controller mode.
        Host.Mouse(Vector3.zero, click: true);
        Host.Frame();
        Assert.False(NavigatorBase.usingController);
        Assert.Equal(Color.white, N("Retry").GetComponent<Image>().color);
    }

    [Fact]
    public void Job19_ScreenFit()
    {
        Load("Game");
        Camera cam = Camera.main;
        // At the default 1280×720 the screen's aspect (1.778) is wider than 768/448 ≈ 1.714, so
        // the view is pillarboxed. Its width is 1.714/1.778 ≈ 0.964, its height 1, and its left
        // edge x ≈ 0.018.
        Assert.Equal((768 / 448f / (1280 / 720f), 1f), (cam.rect.width, cam.rect.height), new Near());
        Assert.Equal(((1 - cam.rect.width) / 2, 0f), (cam.rect.x, cam.rect.y), new Near());
        // The orthographic size, 14.5 × 448 / 768 ≈ 8.458, does not change with the screen's
        // shape.
        Assert.Equal(14.5f * 448 / 768, cam.orthographicSize, 3);
        // A big shake moves the camera less than a unit off (0, 0, −10) on the next frame and has
        // settled back within 0.6 s.
        CameraController.instance.BigScreenShake();
        Host.Frame();
        Vector3 offset = cam.transform.position - new Vector3(0, 0, -10);
        Assert.InRange(offset.magnitude, 0.0001f, 1);
        Host.Run(0.6f);
        Assert.True(cam.transform.position == new Vector3(0, 0, -10));

        // At 1024×768 (aspect 1.333) the screen is narrower than the game, so the view is
        // letterboxed instead. Its width is 1, its height 1.333/1.714 ≈ 0.778, and its bottom edge
        // y ≈ 0.111.
        Host.ScreenSize(1024, 768);
        Load("Game");
        cam = Camera.main;
        Assert.Equal((1f, 1024 / 768f / (768 / 448f)), (cam.rect.width, cam.rect.height), new Near());
        Assert.Equal((0f, (1 - cam.rect.height) / 2), (cam.rect.x, cam.rect.y), new Near());
        Assert.Equal(14.5f * 448 / 768, cam.orthographicSize, 3);
    }

    /// <summary>
    /// Compares float pairs within a tolerance, 1e-4 unless one is given. Equality within a
    /// tolerance is not transitive, so every pair gets the same hash and all comparisons go through
    /// Equals.
    /// </summary>
    class Near : System.Collections.Generic.IEqualityComparer<(float, float)>
    {
        readonly float tolerance;
        public Near(float tolerance = 1e-4f) { this.tolerance = tolerance; }
        public bool Equals((float, float) a, (float, float) b) => Mathf.Abs(a.Item1 - b.Item1) < tolerance && Mathf.Abs(a.Item2 - b.Item2) < tolerance;
        public int GetHashCode((float, float) v) => 0;
    }

    [Fact]
    public void Job20_BackgroundsAndEffects()
    {
        Quiet();
        Transform near = N("Layer0").transform, far = N("Layer1").transform;
        // After 1 s Layer0 is near −2.2 and Layer1 near −1.1, so the near layer scrolls twice as
        // fast. By 7.6 s the near layer has wrapped to x > 14, while the far one is still below
        // −7.
        Host.Run(1);
        Assert.Equal((-2.2f, -1.1f), (near.position.x, far.position.x), new Near(0.05f));
        Host.Run(6.6f);
        Assert.True(near.position.x > 14 && far.position.x < -7);
        // This is half the camera's visible width; each layer's tiles must reach together from
        // −half to half so that no gap shows.
        float half = Camera.main.orthographicSize * Camera.main.aspect;
        foreach (Transform layer in new[] { near, far })
        {
            var tiles = layer.GetComponentsInChildren<SpriteRenderer>();
            Assert.True(tiles.Min(t => t.bounds.min.x) <= -half && tiles.Max(t => t.bounds.max.x) >= half);
        }

        Transform coin = Spawn("Coin", 0, 4).transform, text = Spawn("FloatingScore", 0, -4).transform;
        var fade = Make<SpriteRenderer>("Explosion", 5, 0);
        var alien = Make<Alien>("Alien", 5, 5);
        // Zero damage still triggers the hit flash at full strength, and the explosion sprite
        // starts white.
        alien.TakeDamage(0);
        Material flash = alien.GetComponent<Renderer>().material;
        Assert.Equal((1f, Color.white), (flash.GetFloat("_FlashAmount"), fade.color));
        Host.Run(0.25f);
        // In 0.25 s the coin has turned to face up and moved 0.75 units left, and the floating
        // score has risen 0.25 units. The flash has also ended and disabled itself.
        Assert.True(coin.right == Vector3.up);
        Assert.True(new Vector3(-0.75f, 4) == coin.position);
        Assert.Equal(-3.75f, text.position.y, 2);
        Assert.Equal((0f, false), (flash.GetFloat("_FlashAmount"), alien.GetComponent<Flash>().enabled));
        // The explosion reaches red and disables its fade by 0.45 s, and it is destroyed by 0.55
        // s.
        Host.Run(0.2f);
        Assert.Equal((Color.red, false), (fade.color, fade.GetComponent<FadeColorIn>().enabled));
        Host.Run(0.1f);
        Assert.True(fade == null);

        Load("MainMenu");
        Press("CreditsButton");
        Transform roll = Object.FindObjectOfType<CreditsLooper>().transform;
        // The credits roll reaches y ≈ 15 after 3 s and has looped back to between 0 and 1 a
        // little over a second later.
        Host.Run(3);
        Assert.Equal(15, roll.localPosition.y, 1);
        Host.Run(1.1f);
        Assert.InRange(roll.localPosition.y, 0, 1);
    }
}
