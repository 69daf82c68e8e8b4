/*
 * Removes its game object time seconds after the component starts, 5 by default.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
    public float time = 5.0f;

    void Start()
    {
        Destroy(gameObject, time);
    }
}
