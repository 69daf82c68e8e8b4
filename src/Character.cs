using UnityEngine;

/// <summary>Base of a scene character with overridable Start/Update; dying removes it.</summary>
public class Character : MonoBehaviour
{
    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    public virtual void Die(DeathState deathType)
    {
        Destroy(gameObject);
    }
}
