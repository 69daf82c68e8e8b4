/// <summary>Open sides of a lava pipe cell, mapped to an index into LavaPlatforms' specialPrefabs.</summary>
public class PipeJunction
{
    public bool back, forward, left, right;

    // specialPrefabs index = bit mask: back 1 + forward 2 + left 4 + right 8 (0..15; 0 = no open side).
    public int ObstacleIndex()
    {
        return (back ? 1 : 0) + (forward ? 2 : 0) + (left ? 4 : 0) + (right ? 8 : 0);
    }
}
