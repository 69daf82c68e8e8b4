/*
 * Manages the model shown for a held weapon. StopEffects stops its child particle systems and
 * turns off its child lights. StartGibbing detaches the model, hands its body over to physics and
 * destroys it after ttl seconds. AddForce and AddTorque do nothing when there is no Rigidbody, and
 * they move the model only once StartGibbing has made the body non-kinematic.
 */
using UnityEngine;

/// <summary>The weapon model held by the player; popped off as a gib when discarded.</summary>
public class PlayerWeaponModel : MonoBehaviour
{
    public Transform muzzleTransform;
    public float ttl = 3f;

    public void StopEffects()
    {
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            p.Stop();
        foreach (Light l in GetComponentsInChildren<Light>())
            l.enabled = false;
    }

    public void StartGibbing()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = false;
            // The factory builds the model with collisions off while it is held; this turns them
            // back on.
            body.detectCollisions = true;
            body.WakeUp();
        }
        transform.parent = null;
        Destroy(gameObject, ttl);
    }

    public void AddForce(Vector3 f, ForceMode m)
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
            body.AddForce(f, m);
    }

    public void AddTorque(Vector3 t)
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
            body.AddTorque(t);
    }
}
