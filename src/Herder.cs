using UnityEngine;

/// <summary>A lane walker (mammoth, tonton, speeder bike, lava robot) that crosses the row and leaves past its edges.</summary>
public class Herder : Obstacle
{
    protected Vector3 direction;
    protected float speed;

    public void Init(Vector3 position, Vector3 direction, float speed)
    {
        transform.position = position;
        transform.rotation = Quaternion.LookRotation(direction);
        this.direction = direction.normalized;
        this.speed = speed;
    }

    protected void Update()
    {
        if (GameData.gameState == GameState.PAUSED)
            return;
        transform.position += direction * speed * Time.deltaTime;
        if (transform.position.x < -5f || transform.position.x > 15f)
            Destroy(gameObject);
    }
}
