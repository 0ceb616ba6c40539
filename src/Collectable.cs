/*
 * Marks an object as a collectable; Health is the only kind.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public Type type;

    public enum Type
    {
        Health
    }
}
