using UnityEngine;

/// <summary>
/// The player: starts the run, hops one lane or row at a time and keeps the map rolling ahead of it.
/// </summary>
public class MainPlayer : MonoBehaviour
{
    public static MainPlayer Instance;

    public int health = 3;
    public float hopSpeed = 5.0f;
    public float hopHeight = 0.5f;

    private Vector3 groundPosition;
    private Vector3 groundTarget;
    private float hopLength;
    private Slice slice;
    private Slice targetSlice;
    private Floater floater;
    private Floater nextFloater;
    private StarshipConveyor conveyor;
    private bool hasStarted;
    private bool isDead;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        groundPosition = groundTarget = transform.position;
        MapGenerator.Instance.StartMap();
        slice = targetSlice = MapGenerator.Instance.SliceAt(groundPosition.z);
        groundPosition.y = groundTarget.y = slice.SurfaceHeight();
        transform.position = groundPosition;
    }

    void Update()
    {
        while (MapGenerator.Instance.UpdateProgress(SliceIndex()) != 0)
        {
        }

        float hop = 0.0f;
        if (groundPosition != groundTarget)
        {
            groundPosition = Vector3.MoveTowards(groundPosition, groundTarget, hopSpeed * Time.deltaTime);
            if (groundPosition == groundTarget)
            {
                Land();
            }
            else
            {
                hop = Mathf.Sin(Mathf.PI * (1.0f - Vector3.Distance(groundPosition, groundTarget) / hopLength)) * hopHeight;
            }
        }
        transform.position = groundPosition + Vector3.up * hop;
    }

    /// <summary>
    /// Hops one lane or row, unless already hopping, dead, or the target lane can't be stood on.
    /// Returns whether the hop started.
    /// </summary>
    public bool Hop(Direction direction)
    {
        if (isDead || groundPosition != groundTarget)
        {
            return false;
        }

        Vector3 step = direction == Direction.Forward ? Vector3.forward : direction == Direction.Back ? Vector3.back
            : direction == Direction.Left ? Vector3.left : direction == Direction.Right ? Vector3.right : Vector3.zero;
        if (step == Vector3.zero
            || (direction == Direction.Forward && !slice.PlayerCanProgress())
            || (direction == Direction.Back && !slice.AllowBacktrack()))
        {
            return false;
        }

        Slice next = MapGenerator.Instance.SliceAt(slice.Index() + step.z);
        if (next == null)
        {
            return false;
        }
        float x = groundPosition.x + step.x;
        int lane = (int)Mathf.Round(x);
        Floater nextFloat = next.FloaterAt(x);
        transform.rotation = Quaternion.LookRotation(step);
        if (nextFloat != null)
        {
            groundTarget = nextFloat.PositionAt(nextFloat.IndexAt(x));
        }
        else if (next.WalkableAt(lane))
        {
            groundTarget = new Vector3(lane, next.SurfaceHeight(), next.Index());
        }
        else
        {
            return false;
        }
        hopLength = Vector3.Distance(groundPosition, groundTarget);
        nextFloater = nextFloat;
        targetSlice = next;
        hasStarted = true;
        return true;
    }

    private void Land()
    {
        if (floater != null)
        {
            floater.UnbindPlayer();
        }
        if (conveyor != null)
        {
            conveyor.RemovePlayer();
        }
        slice = targetSlice;
        floater = nextFloater;
        nextFloater = null;
        conveyor = slice as StarshipConveyor;

        if (floater != null)
        {
            floater.BindPlayer(this);
            floater.Bump();
        }
        if (conveyor != null)
        {
            conveyor.AddPlayer(this);
        }
        slice.Step(groundPosition, transform.rotation);
        slice.UseBackgroundColor();

        if (floater == null && slice.DeathAt((int)Mathf.Round(groundPosition.x)))
        {
            Die();
        }
    }

    private void Die()
    {
        if (isDead)
        {
            return;
        }
        isDead = true;
        health = 0;
        GameCamera.DoDeathEffect();
    }

    public void Damage(int damage, bool b)
    {
        if (isDead)
        {
            return;
        }
        health -= damage;
        GameCamera.DoDamageEffect();
        if (health <= 0)
        {
            Die();
        }
    }

    public void Squash()
    {
        Die();
    }

    public void Shift(Vector3 delta)
    {
        groundPosition += delta;
        groundTarget += delta;
        transform.position += delta;
    }

    public void ShiftRightForTutorial()
    {
        Shift(Vector3.right);
    }

    public int SliceIndex()
    {
        return slice != null ? slice.Index() : (int)Mathf.Round(groundPosition.z);
    }

    public Slice curSlice()
    {
        return slice;
    }

    public Vector3 GroundPosition()
    {
        return groundPosition;
    }

    public Vector3 GroundTarget()
    {
        return groundTarget;
    }

    public bool HasStartedPlaying()
    {
        return hasStarted;
    }

    public bool IsDead()
    {
        return isDead;
    }
}
