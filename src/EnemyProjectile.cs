/*
 * Moves an enemy shot in a straight line on every unpaused frame. Init places and aims the shot
 * and schedules its removal, and Deflect reverses it. A trigger hit hurts the player before
 * deflection, or an Enemy after it, and then destroys the shot.
 */
using UnityEngine;

/// <summary>An enemy shot: flies straight and damages the player it touches, or enemies once deflected.</summary>
public class EnemyProjectile : MonoBehaviour
{
    public float speed = 8f;
    public int damage = 1;
    public float lifetime = 3f;
    private Vector3 direction = Vector3.forward;
    private bool deflected;

    public void Init(Vector3 position, Vector3 direction)
    {
        transform.position = position;
        this.direction = direction.normalized;
        transform.rotation = Quaternion.LookRotation(this.direction);
        // The lifetime counts from Init and Deflect does not reset it, so at 8 units per second a
        // shot travels at most 24 units.
        Destroy(gameObject, lifetime);
    }

    /// <summary>Turns the shot back, so it hurts enemies instead of the player.</summary>
    public void Deflect()
    {
        direction = -direction;
        transform.rotation = Quaternion.LookRotation(direction);
        deflected = true;
    }

    void Update()
    {
        if (GameData.gameState == GameState.PAUSED)
            return;
        transform.position += direction * speed * Time.deltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        if (deflected)
        {
            Enemy enemy = other.GetComponentInParent<Enemy>();
            // A collider without the expected target returns before Destroy, so the shot flies on
            // through it.
            if (enemy == null)
                return;
            // The knock-back passed to the enemy is the flight direction scaled by 100.
            enemy.Damage(damage, transform.position, direction * 100f, DestructionEffect.None);
        }
        else
        {
            if (other.GetComponentInParent<MainPlayer>() == null)
                return;
            MainPlayer.Instance.Damage(damage, false);
        }
        Destroy(gameObject);
    }
}
