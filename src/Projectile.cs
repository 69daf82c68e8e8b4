using UnityEngine;

/// <summary>A player shot that flies along its forward axis; turrets read its damage.</summary>
public class Projectile : MonoBehaviour
{
    public int damage = 1;
    public float speed = 15f;
    public float lifetime = 2f;

    public int Damage()
    {
        return damage;
    }

    void Start()
    {
        Destroy(gameObject, lifetime);
    }

    void Update()
    {
        if (GameData.gameState == GameState.PAUSED)
            return;
        transform.position += transform.forward * speed * Time.deltaTime;
    }
}
