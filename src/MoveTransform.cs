/*
 * Translates the object by speed units per second, in local space, every frame.
 */
using UnityEngine;

public class MoveTransform : MonoBehaviour {

    [SerializeField] private Vector2 speed = Vector2.left;
    
    private void Update()
    {
        transform.Translate(speed * Time.deltaTime);
    }
}
