/*
 * Declares a class whose only member is an empty Start method.
 */
using UnityEngine;

public class Analytics
{
    private void Start()
    {
    }
}
