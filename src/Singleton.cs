using UnityEngine;

/// <summary>
/// Inherit from this base class to create a singleton.
/// e.g. public class MyClassName : Singleton<MyClassName> {}
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    public static Transform _transform;

    // Our instance to allow this class to be globally accessible.
    public static T instance
    {
        get
        {
            // Unity's overloaded null check also treats destroyed objects as null, so a destroyed
            // instance is looked up again.
            if (_instance == null)
            {
                // Inactive objects of the loaded scenes are found too, prefab assets are not.
                _instance = (T)FindObjectOfType(typeof(T), true);

                if (_instance == null)
                {
                    var singletonObject = new GameObject(typeof(T) + " (Singleton)");
                    // Created on demand when none exists; the warning prompts placing one in the
                    // scene instead.
                    _instance = singletonObject.AddComponent<T>();

                    Debug.LogWarning
                        ("Created Singleton (" + typeof(T) + ")! Add this to the Scene to avoid having to instantiate on call.");
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Static and cached; it hides the instance transform, and _transform is a shared public field.
    /// </summary>
    public static Transform transform
    {
        get
        {
            if (_transform == null)
                _transform = instance.transform;

            return _transform;
        }
    }

    /// <summary>
    /// Compiled out unless the ST_DEBUG symbol is defined.
    /// </summary>
    [System.Diagnostics.ConditionalAttribute("ST_DEBUG")]
    protected void PrintToConsole(string message)
    {
        Debug.Log(typeof(T) + ": " + message);
    }
}
