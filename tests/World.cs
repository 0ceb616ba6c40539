using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a new world with example/'s scenes registered; the engine's state is static.</summary>
public abstract class World
{
    protected World()
    {
        Host.Reset();
        Scenes.Register();
        Audio.mute = false;
        TranslationManager.purdyMode = false;
        NavigatorBase.usingController = false;
    }

    protected static GameObject N(string name) => Scenes.named[name];

    protected static void Load(string scene, float seconds = 0.1f)
    {
        Host.Load(scene);
        Host.Run(seconds);
    }

    protected static void Press(string name) =>
        ExecuteEvents.Execute(N(name), new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);

    protected static GameObject Spawn(string prefab, float x, float y) => Object.Instantiate(N(prefab), new Vector3(x, y), Quaternion.identity);

    protected static T[] All<T>() where T : Component => Resources.FindObjectsOfTypeAll<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();

    protected static object Get(object target, string field) => Host.Get(target, field);

    /// <summary>The game scene with the ship shielded and no waves, for tests that bring their own enemies.</summary>
    protected static void Quiet()
    {
        Load("Game");
        EnemySpawnerSpawner.instance.StopSpawning();
        Host.Set(PlayerHealth.instance, "shielded", true);
    }
}
