/*
 * Spins this transform continuously about axis at speed degrees per second.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour
{
    [SerializeField] private float speed = 360;
    [SerializeField] private Vector3 axis = Vector3.forward;

    private void Update()
    {
        this.transform.Rotate(axis * speed * Time.deltaTime);
    }
}
