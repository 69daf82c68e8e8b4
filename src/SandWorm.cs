using UnityEngine;

/// <summary>
/// A worm under a desert row: it moves along the row beneath the sand, turning at the edges, and
/// swallows a player standing over it.
/// </summary>
public class SandWorm : MonoBehaviour
{
    public float speed = 2.0f;
    private Slice slice;
    private float direction = 1.0f;

    public static SandWorm Create(Slice s)
    {
        GameObject wormObject = new GameObject("SandWorm");
        wormObject.transform.position = new Vector3(Random.Range(0, 10), s.transform.position.y, s.transform.position.z);
        SandWorm worm = wormObject.AddComponent<SandWorm>();
        worm.slice = s;
        return worm;
    }

    void Update()
    {
        if (GameData.gameState == GameState.PAUSED || slice == null)
        {
            return;
        }

        transform.position += Vector3.right * direction * speed * Time.deltaTime;
        if (transform.position.x >= 9.0f || transform.position.x <= 0.0f)
        {
            direction = transform.position.x >= 9.0f ? -1.0f : 1.0f;
        }

        MainPlayer player = MainPlayer.Instance;
        if (player != null && player.SliceIndex() == slice.Index() && player.GroundPosition() == player.GroundTarget()
            && Mathf.Abs(player.GroundPosition().x - transform.position.x) < 0.5f)
        {
            player.Squash();
        }
    }
}
