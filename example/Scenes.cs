/*
 * Builds every scene's objects in code and registers them with Host in build order: Permission,
 * MainMenu and Game. Obj creates each object through Host and records it in named, and Add
 * attaches a component and sets its serialized fields by name from alternating name and value
 * arguments. Prefabs live under an inactive root (ee in the menu, Prefabs in the game), so their
 * scripts stay idle until copies are made. Buttons are Press components whose onPress delegates
 * call controller methods, and each navigator receives screens of Images whose order sets the
 * navigation order. Because named keeps only the last object per name, repeated names such as
 * Back, Sonar, Music or Canvas resolve to the latest one built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A UI button as the scenes wire it: a pointer down (the navigators' Accept, or the host's own press)
/// runs its actions.
/// </summary>
public class Press : MonoBehaviour, IPointerDownHandler
{
    /// <summary>
    /// Can hold several handlers chained with +=, as the Sound button does, and they run in the
    /// order they were added. When it is null a press does nothing.
    /// </summary>
    public Action onPress;
    public void OnPointerDown(PointerEventData eventData) => onPress?.Invoke();
}

/// <summary>
/// An animation clip's event, which the engine's animator would send: the message goes out once, after
/// the clip has played for the given time.
/// </summary>
public class ClipEvent : MonoBehaviour
{
    public string message;
    public float time;
    /// <summary>
    /// Invoke starts counting when Start runs, so the delay runs from the object's first active
    /// frame, not from its creation. A copy of an inactive prefab therefore waits the full time
    /// after it is activated.
    /// </summary>
    private void Start() => Invoke(nameof(Send), time);
    /// <summary>
    /// SendMessage calls the method named by message on every script of this same object. For the
    /// boss this is OnIntroEnd, 2 s after it appears.
    /// </summary>
    private void Send() => SendMessage(message);
}

/// <summary>
/// The build's scenes, in build order, as the editor would have saved them: each holds the objects,
/// prefabs (under an inactive root) and serialized values that its scripts use, with blank placeholder art.
/// </summary>
public static class Scenes
{
    /// <summary>The last object built under each name, for the host and the tests to find.</summary>
    public static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

    public static void Register()
    {
        // Layers are registered before any scene is built, since Obj passes layer names such as
        // Player and Enemy to Host.Object.
        Host.Layers("Default", "Player", "Enemy");
        // The tuple order is the build order, so index 0 is Permission, the scene Program loads
        // first with Host.Load(0).
        Host.Scenes(("Permission", Permission), ("MainMenu", MainMenu), ("Game", Game));
    }

    /// <summary>
    /// Overwrites any earlier entry under the same name, so named always holds the latest object
    /// built under that name.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged", string layer = null) =>
        named[name] = Host.Object(name, parent, active, tag, layer);

    /// <summary>
    /// fields alternates a field name and its value, so Add&lt;TimedDestroy&gt;(g, "timer", 12f)
    /// sets timer to 12. Each name must be a string at an even position, and the component is
    /// returned so the caller can set more values on it.
    /// </summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component
    {
        T c = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Host.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    /// <summary>
    /// Builds one Audio.Sound per name, each with a 0.5 s blank clip. It writes the array into the
    /// sounds field of the object that Host.Get reads from the owner's audio member, so the owner
    /// must have that member.
    /// </summary>
    static void Sounds(Component owner, params string[] names)
    {
        var sounds = names.Select(n => new Audio.Sound { name = n, clip = Host.Clip(n, 0.5f) }).ToArray();
        Host.Set(Host.Get(owner, "audio"), "sounds", sounds);
    }

    /// <summary>
    /// Adds the Press before the Image and returns the Image, because navigator screens list their
    /// items as Images.
    /// </summary>
    static Image Button(string name, GameObject parent, Action press)
    {
        GameObject g = Obj(name, parent);
        Add<Press>(g).onPress = press;
        return Add<Image>(g);
    }

    static Text Label(string name, GameObject parent, bool active = true) => Add<Text>(Obj(name, parent, active));

    /// <summary>
    /// Every sprite shares one material that declares _FlashAmount. Flash is added unless flash is
    /// false, as for the nebulae.
    /// </summary>
    static void Sprite(GameObject g, bool flash = true)
    {
        Add<SpriteRenderer>(g).sharedMaterial = Host.Material("Sprite", "_FlashAmount");
        if (flash) Add<Flash>(g);
    }

    /// <summary>
    /// Gravity is off and the body is kinematic, so only a velocity set by a script moves it. The
    /// radius is applied only when T is a CircleCollider2D; box sizes are set by the caller.
    /// </summary>
    static T Body<T>(GameObject g, float radius = 0.5f, bool trigger = true, bool enabled = true) where T : Collider2D
    {
        var rb = Add<Rigidbody2D>(g);
        rb.gravityScale = 0;
        rb.isKinematic = true;
        T c = Add<T>(g);
        c.isTrigger = trigger;
        c.enabled = enabled;
        if (c is CircleCollider2D circle) circle.radius = radius;
        return c;
    }

    /// <summary>
    /// Builds one clip per MusicTrack value, 8 s for Dead and 120 s for the others, and hands all
    /// four to MusicController by field name. The source loops and starts with the clip of the
    /// given track.
    /// </summary>
    static void Music(GameObject g, MusicTrack playing)
    {
        var source = Add<AudioSource>(g);
        source.loop = true;
        var clips = new Dictionary<MusicTrack, AudioClip>();
        foreach (MusicTrack t in Enum.GetValues<MusicTrack>()) clips[t] = Host.Clip(t + "Track", t == MusicTrack.Dead ? 8 : 120);
        Add<MusicController>(g, "bossTrack", clips[MusicTrack.Boss], "deadTrack", clips[MusicTrack.Dead], "gameTrack", clips[MusicTrack.Game], "menuTrack", clips[MusicTrack.Menu]);
        source.clip = clips[playing];
    }

    static void Nebulae(GameObject parent)
    {
        GameObject g = Obj("Nebulae", parent);
        // Select is lazy, so the two nebula objects are built only when ToArray runs on the next
        // line. The nebulae get no Flash component.
        var sprites = new[] { 0, 1 }.Select(i => { GameObject n = Obj("Nebula" + i, g); Sprite(n, false); return n.GetComponent<SpriteRenderer>(); });
        Add<NebulaColorControl>(g, "nebulae", sprites.ToArray());
    }

    static Camera MainCamera(float size)
    {
        // The MainCamera tag lets Camera.main find it, and z = -10 keeps it behind the scene at z
        // = 0 or above.
        GameObject g = Obj("Main Camera", tag: "MainCamera");
        g.transform.position = new Vector3(0, 0, -10);
        var cam = Add<Camera>(g);
        cam.orthographicSize = size;
        return cam;
    }

    static RectTransform ScoreTable(GameObject parent, int rows)
    {
        // Holder is built with new GameObject so that it gets a RectTransform, which is why it is
        // put into named by hand instead of through Obj.
        var holder = (RectTransform)(named["Holder"] = new GameObject("Holder", typeof(RectTransform))).transform;
        holder.parent = parent.transform;
        for (int i = 0; i < rows; i++)
        {
            GameObject row = Obj("Row" + i, holder.gameObject);
            // The three labels per row are added in Name, Waves, Score order, which PrintTable
            // reads by position. Each row overwrites the named entries Name, Waves and Score.
            foreach (string column in new[] { "Name", "Waves", "Score" }) Label(column, row);
        }
        return holder;
    }

    static void Permission()
    {
        MainCamera(5);
        GameObject g = Obj("Permission");
        var controller = Add<AnalyticsPermissionController>(g);
        // The consent buttons call the controller directly; this scene has no navigator.
        Button("Accept", g, controller.Accept);
        Button("Decline", g, controller.Decline);
    }

    static void MainMenu()
    {
        MainCamera(8);
        // ee is inactive, so MoveDistance and its Coin child stay idle until the menu controller,
        // which gets ee as a field, makes use of them.
        GameObject ee = Obj("ee", active: false);
        Sounds(Add<MoveDistance>(ee), "Coin");
        Body<CircleCollider2D>(Obj("Coin", ee)).transform.localPosition = new Vector3(0, -0.75f, 1);

        GameObject menu = Obj("MainMenu");
        // Gives the menu object an AudioSource alongside MainMenuController, which receives its
        // accept, clear and reject clips below.
        Add<AudioSource>(menu);
        var controller = Add<MainMenuController>(menu, "acceptSound", Host.Clip("Accept", 0.2f), "clearSound", Host.Clip("Clear", 0.2f), "rejectSound", Host.Clip("Reject", 0.2f), "ee", ee);
        var music = Obj("Music");
        Music(music, MusicTrack.Menu);
        Nebulae(null);
        Add<TranslationManager>(Obj("TranslationManager"));

        // Home item n opens screen n; each screen's last item goes back home.
        GameObject canvas = Obj("Canvas");
        GameObject home = Obj("Home", canvas);
        var screens = new List<NavigatorBase.NavigationScreen>();
        // The panels start inactive and their indices are fixed: 0 Scores, 1 Settings, 2 Credits.
        var panels = new[] { "Scores", "Settings", "Credits" }.Select(n => Obj(n, canvas, false)).ToArray();
        // Open and Back return closures that capture the panel index. Open(1) plays the yes sound,
        // hides Home and shows Settings, and Back(1) reverses that with the no sound.
        Action Open(int screen) => () => { controller.ButtonSoundYes(); home.SetActive(false); panels[screen].SetActive(true); };
        Action Back(int screen) => () => { controller.ButtonSoundNo(); panels[screen].SetActive(false); home.SetActive(true); };
        screens.Add(new NavigatorBase.NavigationScreen
        {
            name = "Home",
            items = new[] { Button("Play", home, () => { controller.ButtonSoundYes(); controller.GoToScene("Game"); }), Button("ScoresButton", home, Open(0)),
                Button("SettingsButton", home, Open(1)), Button("CreditsButton", home, Open(2)) }
        });
        // Quit is built on Home but is not in any navigator screen, so only a direct press reaches
        // it.
        Button("Quit", home, controller.QuitGame);

        // The Scores panel gets a five-row table filled by HighScoreController, the same table
        // Program prints from the menu.
        Add<HighScoreController>(panels[0], "holder", ScoreTable(panels[0], 5));
        Add<TextMeshLocalised>(Label("WavesHeader", panels[0]).gameObject, "id", "Waves");
        // MusicController.instance is read only at press time, so the Music object built above
        // must already exist by then.
        Image sound = Button("Sound", panels[1], () => { controller.ButtonSoundYes(); MusicController.instance.MuteButton(); });
        var soundText = Add<SoundTextLocalised>(sound.gameObject);
        Add<Text>(sound.gameObject);
        // Added after the mute handler, so Refresh runs after MuteButton has toggled the sound on
        // the same press.
        sound.GetComponent<Press>().onPress += soundText.Refresh;
        GameObject title = Add<TextMeshLocalised>(Obj("Title", panels[2]), "id", "Complete").gameObject;
        title.AddComponent<TextMesh>();
        // Pressing the credits title calls TranslationManagerCounter, and the title is in no
        // navigator screen.
        Add<Press>(title).onPress = controller.TranslationManagerCounter;
        // Built with new GameObject for its RectTransform, so Credits Roll is not in named. It is
        // parented to the Credits panel only after its looper is configured.
        Add<CreditsLooper>(new GameObject("Credits Roll", typeof(RectTransform)), "loopThreshold", 20f, "speed", 5f).transform.parent = panels[2].transform;
        // The Back buttons of the Scores, Settings and Credits panels are built in that order, so
        // named["Back"] ends up holding the Credits one.
        screens.Add(new NavigatorBase.NavigationScreen { name = "Scores", items = new[] { Button("Clear", panels[0], () => { controller.ButtonSoundClear(); controller.ClearScores(); }), Button("Back", panels[0], Back(0)) } });
        screens.Add(new NavigatorBase.NavigationScreen { name = "Settings", items = new[] { sound, Button("Back", panels[1], Back(1)) } });
        screens.Add(new NavigatorBase.NavigationScreen { name = "Credits", items = new[] { Button("GraffitiGrinder", panels[2], controller.GraffitiGrinder),
            Button("SeagullSwipe", panels[2], controller.SeagullSwipe), Button("MicroAdventures", panels[2], controller.MicroAdventures),
            Button("AntibodyAssault", panels[2], controller.AntibodyAssault), Button("Studio", panels[2], () => controller.OpenLink("http://studio.example/")),
            Button("Back", panels[2], Back(2)) } });
        // The screen order Home, Scores, Settings, Credits matches the panel indices plus one.
        // Each screen's items are Images returned by Button, or the Sound image.
        Add<NavigatorMainMenu>(Obj("Navigator"), "screens", screens.ToArray(), "highlightedColor", Color.yellow);
    }

    /// <summary>
    /// The caller's extra fields come first and the shared ones after, so a caller cannot override
    /// health, points, drop or the death animator. Every enemy uses the Enemy tag and layer, a
    /// flashing sprite, a trigger circle of radius 0.5 and an animator controller named after
    /// itself.
    /// </summary>
    static GameObject Enemy<T>(string name, GameObject prefabs, int health, int points, GameObject drop, params object[] fields) where T : EnemyBase
    {
        GameObject g = Obj(name, prefabs, tag: "Enemy", layer: "Enemy");
        Sprite(g);
        Body<CircleCollider2D>(g);
        Add<Animator>(g).runtimeAnimatorController = Host.Controller(name);
        // Every enemy type gets the same six sound names, whether or not it plays them.
        Sounds(Add<T>(g, fields.Concat(new object[] { "health", health, "pointsValue", points, "drop", drop, "deathAnimator", Host.Controller("Explode") }).ToArray()), "Appear", "Hit", "Death", "Charge", "Blink", "Beam");
        return g;
    }

    /// <summary>
    /// A pickup is a trigger circle of radius 0.3 that drifts left at 3 units/s and is destroyed
    /// after 12 s if not collected.
    /// </summary>
    static GameObject Pickup(string name, GameObject prefabs, string tag)
    {
        GameObject g = Obj(name, prefabs, tag: tag);
        Body<CircleCollider2D>(g, 0.3f);
        Add<MoveRigidbody>(g).speed = new Vector2(-3, 0);
        Add<TimedDestroy>(g, "timer", 12f);
        return g;
    }

    /// <summary>
    /// Player shots are trigger circles of radius 0.2 that expire after life seconds.
    /// </summary>
    static GameObject Shot<T>(string name, GameObject prefabs, float life) where T : PlayerBulletBase
    {
        GameObject g = Obj(name, prefabs);
        Body<CircleCollider2D>(g, 0.2f);
        Add<T>(g);
        Add<TimedDestroy>(g, "timer", life);
        return g;
    }

    /// <summary>
    /// The delay of 0.4, amplitude of 1.5 and frequency of 0.4 are fixed for every wave; only the
    /// listed values vary.
    /// </summary>
    static WaveProperties Wave(GameObject enemy, int count, float speed, float endTime, Vector2 offset, bool cosine = false, params AdditionalWave[] additional) =>
        new WaveProperties { objectToSpawn = enemy, numberOfObjectsToSpawn = count, speed = speed, delay = 0.4f, amplitude = 1.5f, frequency = 0.4f, waveEndTime = endTime, spawnOffset = offset, useCosine = cosine, additionalWaves = additional };

    static void Game()
    {
        Camera cam = MainCamera(5);
        Add<Shake>(cam.gameObject);
        Add<CameraController>(cam.gameObject);
        Add<AspectForcer>(cam.gameObject);
        Add<FixedWidthCamera>(cam.gameObject);
        // Prefabs is inactive and is handed to Host.Prefabs, so everything built under it serves
        // only as a template for copies.
        GameObject prefabs = Obj("Prefabs", active: false);
        Host.Prefabs(prefabs);

        // The ship.
        GameObject ship = Obj("Player", tag: "Player", layer: "Player");
        // The ship starts at x = -8, near the left edge of the size-5 camera, and is the only body
        // with a solid, non-trigger collider.
        ship.transform.position = new Vector3(-8, 0);
        Sprite(ship);
        Body<CircleCollider2D>(ship, 0.5f, trigger: false);
        Add<Animator>(ship).runtimeAnimatorController = Host.Controller("Ship");
        Add<PlayerHealth>(ship);
        Add<PlayerPower>(ship);
        // GunFlash starts hidden for Player to show. BulletSpawn sits 1 unit in front of the ship.
        GameObject gunFlash = Obj("GunFlash", ship, false), bulletSpawn = Obj("BulletSpawn", ship);
        bulletSpawn.transform.localPosition = new Vector3(1, 0);
        GameObject bullet = Shot<Projectile>("Bullet", prefabs, 1.5f), rocket = Shot<Rocket>("Rocket", prefabs, 1.5f);
        GameObject laser = Obj("Laser", prefabs);
        // The 30 × 0.5 box is offset by 15, so the laser reaches from the spawn point to 30 units
        // ahead.
        Add<BoxCollider2D>(laser, "isTrigger", true, "size", new Vector2(30, 0.5f), "offset", new Vector2(15, 0));
        Sounds(Add<PlayerLaser>(laser), "Laser");
        Add<TimedDestroy>(laser, "timer", 0.5f);
        PlayerWeapon.Weapon Gun(string name, GameObject prefab, float interval) => new PlayerWeapon.Weapon(name, prefab, Host.Clip(name, 0.2f), interval);
        // The list order and fire intervals are Standard 0.15 s, Dual 0.2 s, Rockets 0.3 s and
        // Laser 1 s. Standard and Dual share the Bullet prefab.
        Add<PlayerWeapon>(ship, "bulletSpawn", bulletSpawn.transform, "weapons", new[] { Gun("Standard", bullet, 0.15f), Gun("Dual", bullet, 0.2f), Gun("Rockets", rocket, 0.3f), Gun("Laser", laser, 1f) });
        Sounds(Add<Player>(ship, "gunFlash", gunFlash, "samps", Host.Controller("Samps")), "Hit", "Heal", "Death");
        GameObject magnet = Obj("Magnet", ship);
        // The magnet is a trigger child of radius 2.5, so it follows the ship and reaches pickups
        // before its body does.
        Add<CircleCollider2D>(magnet, "isTrigger", true, "radius", 2.5f);
        Add<PlayerMagnet>(magnet);

        // Shared prefabs.
        GameObject coin = Pickup("Coin", prefabs, "Coin");
        // ColliderDelay starts disabled on the coin prefab.
        Add<ColliderDelay>(coin).enabled = false;
        Add<SimpleRotate>(coin);
        // The tags Health and Samps, together with Coin, are what set the pickups apart; all three
        // share the same body, drift and timer.
        GameObject health = Pickup("HealthPickup", prefabs, "Health"), samps = Pickup("Samps", prefabs, "Samps");
        Add<Collectable>(health);
        GameObject Effect(string name, float life) { GameObject g = Obj(name, prefabs); Add<TimedDestroy>(g, "timer", life); return g; }
        GameObject scoreText = Effect("FloatingScore", 1f);
        Add<TextMesh>(scoreText);
        // The floating score rises 1 unit/s and is destroyed after 1 s.
        Add<MoveTransform>(scoreText, "speed", Vector2.up);
        GameObject nova = Obj("Nova", prefabs);
        foreach (string beam in new[] { "Horizontal", "Vertical" }) Add<LineRenderer>(Obj(beam, nova));
        // The nova is a trigger of radius 30 with horizontal and vertical beam lines as children.
        Add<CircleCollider2D>(nova, "isTrigger", true, "radius", 30f);
        Add<NovaBomb>(nova, "startCols", new[] { Color.cyan, Color.magenta });
        GameObject waveEnd = Obj("WaveEndText", prefabs);
        Add<TextMesh>(waveEnd);
        Add<WaveCompleteTextLocalised>(waveEnd);
        GameObject explosion = Effect("Explosion", 0.5f);
        Add<SpriteRenderer>(explosion).color = Color.red;
        Add<FadeColorIn>(explosion, "duration", 0.4f);
        Add<AudioSource>(explosion).clip = Host.Clip("Explosion", 0.5f);
        Add<PlaySoundIfNotMuted>(explosion);
        // PrefabManager receives the shared prefabs by field name; PowerUpEffect lives for 1 s and
        // has no other components.
        Add<PrefabManager>(Obj("PrefabManager"), "coin", coin, "explosion", explosion, "powerUpEffect", Effect("PowerUpEffect", 1f),
            "scoreText", scoreText, "weaponNova", nova, "waveEndText", waveEnd);

        // Enemies.
        GameObject enemyBullet = Pickup("EnemyBullet", prefabs, "EnemyBullet");
        // Enemy bullets reuse the pickup body, timer and EnemyBullet tag, but fly left at 8
        // units/s instead of 3.
        enemyBullet.GetComponent<MoveRigidbody>().speed = new Vector2(-8, 0);
        // Health and points: Alien 1/100, Shooter 2/150, Kamikaze 1/200, Sticker 3/100 and
        // BossTurret 3/250. The Shooter drops Samps, the Sticker a health pickup and the rest
        // coins.
        GameObject alien = Enemy<Alien>("Alien", prefabs, 1, 100, coin);
        GameObject shooter = Enemy<Shooter>("Shooter", prefabs, 2, 150, samps, "bullet", enemyBullet);
        GameObject kamikaze = Enemy<Kamikaze>("Kamikaze", prefabs, 1, 200, coin);
        GameObject sticker = Enemy<Sticker>("Sticker", prefabs, 3, 100, health);
        Add<MoveRigidbody>(sticker).speed = new Vector2(-3, 0);
        GameObject turret = Enemy<BossTurret>("BossTurret", prefabs, 3, 250, coin, "bullet", enemyBullet);
        // The turret's collider starts disabled, as does the boss's below.
        turret.GetComponent<Collider2D>().enabled = false;
        GameObject bossLaser = Obj("BossLaser", prefabs);
        Add<Animator>(bossLaser);
        Sounds(Add<BossLaser>(bossLaser), "Charge", "Fire");
        // The beam is an inactive child tagged EnemyLaser: a 40 × 1 box offset by 20, so it
        // reaches 40 units along +x.
        Add<BoxCollider2D>(Obj("Beam", bossLaser, false, "EnemyLaser"), "isTrigger", true, "size", new Vector2(40, 1), "offset", new Vector2(20, 0));
        GameObject boss = Enemy<Boss>("Boss", prefabs, 40, 5000, null, "laser", bossLaser, "turret", turret, "idleAnim", Host.Controller("BossIdle"));
        ((CircleCollider2D)boss.GetComponent<Collider2D>()).radius = 2;
        boss.GetComponent<Collider2D>().enabled = false;
        Obj("Ring0", boss);
        Obj("Ring1", boss);
        // The boss receives OnIntroEnd 2 s after it first becomes active.
        Add<ClipEvent>(boss, "message", "OnIntroEnd", "time", 2f);

        // Obstacle waves: each group calls the next spawn once it is empty.
        GameObject Obstacle(string name) { GameObject g = Obj(name, prefabs); Add<IncrementSpawner>(g); return g; }
        // The asteroid has a speed of 0 and is the template AsteroidRing uses, so its motion comes
        // from the ring.
        GameObject asteroid = Enemy<Asteroid>("Asteroid", prefabs, 2, 50, coin, "canDestroy", true, "speed", 0f);
        GameObject ring = Obj("AsteroidRing", Obstacle("RingWave"));
        ring.transform.localPosition = new Vector3(6, 0);
        Add<AsteroidRing>(ring, "objectToUse", asteroid, "radius", 3f, "moveSpeed", 3f, "rotationSpeed", 30f);
        Add<TimedDestroy>(ring, "timer", 12f);
        GameObject mines = Obstacle("MineWave");
        foreach (var (x, y) in new[] { (0f, -3f), (3f, 0f), (6f, 3f) })
        {
            // Three mines at (0, -3), (3, 0) and (6, 3) relative to MineWave, each moving at speed
            // 3 with a sonar trigger of radius 3.
            GameObject mine = Enemy<Mine>("Mine", mines, 1, 0, null, "speed", 3f);
            mine.transform.localPosition = new Vector3(x, y);
            Add<CircleCollider2D>(Obj("Sonar", mine), "isTrigger", true, "radius", 3f);
            // named["Sonar"] is the sonar built on the line before, because Obj has just
            // overwritten that entry.
            Add<MineSonar>(named["Sonar"]);
        }
        Enemy<Asteroid>("Rock", mines, 1, 0, null, "speed", 4f).transform.localPosition = new Vector3(9, 2);
        GameObject eye = Obj("EyeLaser", Obstacle("EyeWave"));
        // The emitters use world positions x = -20 and x = 20, not local ones, and each gets an
        // Animator.
        var emitters = new[] { -20f, 20f }.Select(x => { GameObject e = Obj(x < 0 ? "Left" : "Right", eye); e.transform.position = new Vector3(x, 0); Add<Animator>(e); return e.transform; }).ToArray();
        GameObject beamObject = Obj("EyeBeam", eye, tag: "EnemyLaser");
        // The 26 × 0.5 beam box and its line start disabled; nothing in this scene switches them
        // on.
        Add<BoxCollider2D>(beamObject, "isTrigger", true, "size", new Vector2(26, 0.5f)).enabled = false;
        LineRenderer beamLine = Add<LineRenderer>(beamObject);
        beamLine.enabled = false;
        Sounds(Add<EyeLaser>(eye, "beam", beamLine, "left", emitters[0], "right", emitters[1]), "Beam");

        GameObject marker = Obj("WaveMarker", prefabs);
        Add<BoxCollider2D>(marker, "isTrigger", true);
        Add<WaveMarkerCheck>(marker);
        // Every spawner is a prefab tagged EnemySpawner that shares the single WaveMarker
        // template.
        GameObject Spawner(string name, params WaveProperties[] waves) { GameObject g = Obj(name, prefabs, tag: "EnemySpawner"); Add<EnemySpawner>(g, "waveMarker", marker, "waves", waves); return g; }
        // Spawner A runs 5 aliens at y = 2 with a shooter at y = -3, then 3 kamikazes with a
        // sticker at y = 3, then the boss. Spawner B runs 6 aliens on a cosine path with a second
        // alien line at y = -2, then the boss.
        GameObject spawnerA = Spawner("SpawnerA", Wave(alien, 5, 6, 6, new Vector2(0, 2), false, new AdditionalWave { objectToSpawn = shooter, spawnOffset = new Vector2(0, -3) }),
            Wave(kamikaze, 3, 0, 8, Vector2.zero, false, new AdditionalWave { objectToSpawn = sticker, spawnOffset = new Vector2(0, 3) }), Wave(boss, 1, 0, 0, Vector2.zero));
        GameObject spawnerB = Spawner("SpawnerB", Wave(alien, 6, 7, 6, Vector2.zero, true, new AdditionalWave { objectToSpawn = alien, spawnOffset = new Vector2(0, -2), speed = 7, amplitude = 1 }), Wave(boss, 1, 0, 0, Vector2.zero));
        GameObject director = Obj("EnemySpawnerSpawner");
        director.transform.position = new Vector3(13, 0);
        // RingWave and EyeWave are looked up by name because their roots were built inside
        // Obstacle calls. MineWave is passed as mines.
        Add<EnemySpawnerSpawner>(director, "enemySpawners", new[] { spawnerA, spawnerB }, "obstacleWaves", new[] { named["RingWave"], mines, named["EyeWave"] });
        // The Destroyer trigger covers 44 × 26 around the origin, wider than the view.
        Add<BoxCollider2D>(Obj("Destroyer", tag: "Destroyer"), "isTrigger", true, "size", new Vector2(44, 26));

        // Background, music and the managers.
        GameObject background = Obj("Background");
        Nebulae(background);
        GameObject parallax = Obj("Parallax");
        // Two parallax layers at z = 2 and z = 4 each hold two 30 × 20 tiles. (copy - 0.5) × 30
        // places them at x = -15 and x = 15.
        for (int layer = 0; layer < 2; layer++)
        {
            GameObject holder = Obj("Layer" + layer, parallax);
            holder.transform.localPosition = new Vector3(0, 0, 2 + layer * 2);
            for (int copy = 0; copy < 2; copy++)
            {
                GameObject tile = Obj("Tile" + copy, holder);
                tile.transform.localPosition = new Vector3((copy - 0.5f) * 30, 0);
                Add<SpriteRenderer>(tile).size = new Vector2(30, 20);
            }
        }
        Add<ParallaxAuto>(parallax, "scrollSpeed", 4f);
        Music(Obj("Music"), MusicTrack.Game);
        Add<TranslationManager>(Obj("TranslationManager"));
        Add<ComboController>(Obj("ComboController"));
        GameObject canvas = Obj("Canvas");
        // Only the pause button starts visible; each press calls GameController and then swaps
        // which button shows.
        GameObject pause = Obj("PauseButton", canvas), resume = Obj("ResumeButton", canvas, false);
        var game = Add<GameController>(Obj("GameController"), "pauseButton", pause, "resumeButton", resume);
        Add<Press>(pause).onPress = () => { game.PauseGame(); pause.SetActive(false); resume.SetActive(true); };
        Add<Press>(resume).onPress = () => { game.ResumeGame(); resume.SetActive(false); pause.SetActive(true); };

        // The HUD.
        Text survived = Label("YouSurvived", canvas, false);
        Add<WavesSurvivedTextLocalised>(survived.gameObject);
        Add<UIController>(canvas, "warningImages", new[] { Add<Image>(Obj("WarningLeft", canvas)), Add<Image>(Obj("WarningRight", canvas)) }, "youSurvivedText", survived);
        Add<ScoreUI>(Obj("Score", canvas), "scoreText", Label("ScoreText", canvas));
        GameObject energy = Obj("EnergyBar", canvas);
        Add<Animator>(Obj("EnergySprite", energy));
        Add<EnergyBarUI>(energy, "healthImage", Add<Image>(energy));
        GameObject powerBar = Obj("PowerBar", canvas);
        // PlayerPower.instance is read only at press time, not while the scene is built.
        Image powerButton = Button("PowerButton", powerBar, () => PlayerPower.instance.Activate());
        // Three bar Images, each with its own Animator, are passed in order to PowerBarUI.
        var bars = Enumerable.Range(0, 3).Select(i => { Image bar = Add<Image>(Obj("Bar" + i, powerBar)); Add<Animator>(bar.gameObject); return bar; }).ToArray();
        Image orb = Add<Image>(Obj("Orb", powerBar));
        orb.enabled = false;
        Add<PowerBarUI>(powerBar, "powerButton", Add<Animator>(powerButton.gameObject), "bars", bars, "orb", orb);

        // Game over: the name entry, then the table.
        GameObject table = Obj("HighScores", canvas, false);
        Add<HighScoreController>(table, "holder", ScoreTable(table, 5));
        UIController ui = canvas.GetComponent<UIController>();
        // Retry reloads the current scene, and Menu loads MainMenu through the UIController added
        // to the canvas above.
        Image retry = Button("Retry", table, ui.ReloadScene), menu = Button("Menu", table, () => ui.GoToScene("MainMenu"));
        GameObject entry = Obj("NewHighScore", canvas, false);
        var newEntry = Add<NewHighScoreEntry>(entry);
        GameObject field = Obj("NameField", entry);
        // NameField carries the InputField that Program finds with GetComponentInChildren and
        // types the name into.
        Add<InputField>(field);
        Image accept = Button("AcceptName", entry, newEntry.AcceptButton);
        // The HUD screen has no items. The name entry screen navigates between the name field's
        // Image and Accept, and the table between Retry and Menu.
        Add<NavigatorGame>(Obj("Navigator"), "highlightedColor", Color.yellow, "screens", new[] {
            new NavigatorBase.NavigationScreen { name = "HUD", items = new Image[0] },
            new NavigatorBase.NavigationScreen { name = "NewHighScore", items = new[] { Add<Image>(field), accept } },
            new NavigatorBase.NavigationScreen { name = "HighScores", items = new[] { retry, menu } } });
    }
}
