/*
 * Keeps a list of the rigidbodies touching its trigger and moves their transforms along +x by
 * speed units per second each frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>Carries the rigidbodies in its trigger along x at the conveyor's speed.</summary>
public class GibPusher : MonoBehaviour
{
    public float speed = 1f;
    private List<Rigidbody> bodies = new List<Rigidbody>();

    void OnTriggerEnter(Collider other)
    {
        Rigidbody body = other.GetComponentInParent<Rigidbody>();
        // A body with several colliders is listed once, and the first of those colliders to leave
        // removes it.
        if (body != null && !bodies.Contains(body))
            bodies.Add(body);
    }

    void OnTriggerExit(Collider other)
    {
        bodies.Remove(other.GetComponentInParent<Rigidbody>());
    }

    void Update()
    {
        // Destroyed bodies compare equal to null and are dropped before the others are moved.
        bodies.RemoveAll(b => b == null);
        foreach (Rigidbody body in bodies)
            body.transform.position += Vector3.right * speed * Time.deltaTime;
    }
}
