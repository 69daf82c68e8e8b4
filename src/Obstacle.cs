using UnityEngine;

/// <summary>Something on a lane that hits wear down; it is destroyed when its health reaches zero.</summary>
public class Obstacle : MonoBehaviour
{
    public int health = 1;

    public virtual void Hit(int damage, ImpactStrength impactStrength)
    {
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
