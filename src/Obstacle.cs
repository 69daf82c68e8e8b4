using UnityEngine;

/// <summary>Something on a lane that hits wear down; it is destroyed when its health reaches zero.</summary>
public class Obstacle : MonoBehaviour
{
    // Hits weaker than this leave the obstacle untouched.
    public ImpactStrength breaksAt = ImpactStrength.Low;
    protected int health = 1;

    public virtual void Hit(int damage, ImpactStrength impactStrength)
    {
        if (impactStrength < breaksAt || health <= 0)
            return;
        health -= damage;
        if (health <= 0)
            Destroy(gameObject);
    }

    /// <summary>Only a shot that pierces everything passes through an obstacle.</summary>
    public bool CanPierce(Piercing p)
    {
        return p == Piercing.ALL;
    }
}
