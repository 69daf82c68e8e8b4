using UnityEngine;

/// <summary>A barrel that rolls along x and is removed past the row's edges.</summary>
public class RollingBarrel : MonoBehaviour
{
    private float speed;

    public void SetSpeed(float s)
    {
        speed = s;
    }

    void Update()
    {
        if (GameData.gameState == GameState.PAUSED)
            return;
        transform.position += Vector3.right * speed * Time.deltaTime;
        if (transform.position.x < -5f || transform.position.x > 15f)
            Destroy(gameObject);
    }
}
