/*
 * Drives the player as a singleton. Awake publishes Instance, and Start starts the map, snaps the
 * player onto its slice's surface and loads the hero with its starting weapons. Each frame, Update
 * advances the map, repeats attacks while the trigger is held and moves groundPosition toward
 * groundTarget, lifting the transform along a sine arc. Hop checks a step and sets groundTarget;
 * Land then commits the new slice, floater and conveyor on arrival and checks for death.
 * groundPosition equal to groundTarget means the player is standing still.
 */
using UnityEngine;

/// <summary>
/// The player: starts the run, carries its hero and weapon, hops one lane or row at a time and keeps
/// the map rolling ahead of it.
/// </summary>
public class MainPlayer : MonoBehaviour
{
    public static MainPlayer Instance;

    public int health = 3;
    public float hopSpeed = 5.0f;
    public float hopHeight = 0.5f;
    public int heroIndex = 0;

    // Shots leave from the middle of the player's body.
    static readonly Vector3 attackOffset = Vector3.up * 0.5f;

    /// <summary>
    /// The logical position on the ground; the transform adds the hop's height on top of it.
    /// </summary>
    private Vector3 groundPosition;
    private Vector3 groundTarget;
    /// <summary>
    /// Length of the current hop, used to scale the arc.
    /// </summary>
    private float hopLength;
    private Slice slice;
    private Slice targetSlice;
    private Floater floater;
    private Floater nextFloater;
    private StarshipConveyor conveyor;
    private bool hasStarted;
    private bool isDead;
    private Hero hero;
    private Weapon weapon;
    private bool triggerDown;
    private Vector3 aim;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Both positions start equal, so the player begins standing still.
        groundPosition = groundTarget = transform.position;
        MapGenerator.Instance.StartMap();
        slice = targetSlice = MapGenerator.Instance.SliceAt(groundPosition.z);
        // The height of both positions comes from the slice surface, not from where the scene
        // placed the player.
        groundPosition.y = groundTarget.y = slice.SurfaceHeight();
        transform.position = groundPosition;

        hero = Hero.LoadHero(heroIndex, transform.position, transform.rotation);
        hero.transform.parent = transform;
        foreach (Object startPickup in hero.startPickups)
        {
            // The pickup only carries the weapon: Hold takes the weapon and reparents it before
            // the pickup object is destroyed. With several start pickups, each one replaces the
            // last, so only the final weapon stays held.
            Pickup pickup = ((GameObject)Instantiate(startPickup)).GetComponent<Pickup>();
            Hold(pickup.weapon);
            Destroy(pickup.gameObject);
        }
    }

    /// <summary>Holds a weapon, discarding the one already held.</summary>
    private void Hold(Weapon newWeapon)
    {
        // The old weapon is discarded before the new one is attached, so only one weapon is held
        // at a time.
        if (weapon != null)
        {
            weapon.Discard();
        }
        weapon = newWeapon;
        weapon.transform.parent = transform;
        weapon.StartHolding(this);
    }

    /// <summary>Pulls the trigger of the held weapon, or else the hero's, aimed one way.</summary>
    public void TriggerDown(Direction direction)
    {
        // Any direction other than the four gives a zero aim.
        aim = StepOf(direction);
        triggerDown = true;
        if (weapon != null)
        {
            weapon.TriggerDown();
        }
        else
        {
            hero.TriggerDown();
        }
    }

    public void TriggerUp()
    {
        triggerDown = false;
        if (weapon != null)
        {
            weapon.TriggerUp();
        }
        else
        {
            hero.TriggerUp();
        }
    }

    void Update()
    {
        // UpdateProgress is called again and again with the current slice index until it returns
        // zero.
        while (MapGenerator.Instance.UpdateProgress(SliceIndex()) != 0)
        {
        }

        // While the trigger is down, attack each frame; the weapon and hero keep their own periods.
        // A weapon that runs out of ammo is discarded and the trigger passes to the hero.
        if (triggerDown && !isDead)
        {
            if (weapon == null)
            {
                hero.PrimaryAttack(attackOffset, aim);
            }
            else if (weapon.Attack(attackOffset, aim))
            {
                weapon.Discard();
                weapon = null;
                hero.TriggerDown();
            }
        }

        float hop = 0.0f;
        if (groundPosition != groundTarget)
        {
            // At speed 5 and a multiplier of 1, a one-unit hop lasts 0.2 seconds.
            groundPosition = Vector3.MoveTowards(groundPosition, groundTarget, hopSpeed * hero.hopSpeedMultipler * Time.deltaTime);
            // MoveTowards returns the target exactly once it is within one step, so this equality
            // test detects arrival.
            if (groundPosition == groundTarget)
            {
                Land();
            }
            else
            {
                // The arc is sin(pi times the fraction covered). Halfway through a hop of length 1
                // the remaining distance is 0.5, which gives sin(pi/2) = 1 and the full hopHeight
                // times the hero's multiplier. At the start and at the end the arc is 0.
                hop = Mathf.Sin(Mathf.PI * (1.0f - Vector3.Distance(groundPosition, groundTarget) / hopLength)) * hopHeight * hero.HopMultiplier();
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
        // A hop cannot begin while another one is still in progress.
        if (isDead || groundPosition != groundTarget)
        {
            return false;
        }

        Vector3 step = StepOf(direction);
        // Forward and back each need their own permission from the current slice. Left and right
        // keep step.z at 0, so they stay on the same slice.
        if (step == Vector3.zero
            || (direction == Direction.Forward && !slice.PlayerCanProgress())
            || (direction == Direction.Back && !slice.AllowBacktrack()))
        {
            return false;
        }

        // A null slice means there is nothing in that row, and the hop is refused.
        Slice next = MapGenerator.Instance.SliceAt(slice.Index() + step.z);
        if (next == null)
        {
            return false;
        }
        float x = groundPosition.x + step.x;
        // The lane is x rounded, so 3.6 becomes lane 4.
        int lane = (int)Mathf.Round(x);
        Floater nextFloat = next.FloaterAt(x);
        // The player turns toward the step before the lane is checked, so a refused hop onto an
        // unwalkable lane still turns it.
        transform.rotation = Quaternion.LookRotation(step);
        // A floater at x takes priority over the lane beneath it; the target becomes the floater's
        // position for the index at x.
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
        // Stored so that Update can measure progress as a fraction of the whole hop.
        hopLength = Vector3.Distance(groundPosition, groundTarget);
        hero.audio.PlayOneShot(hero.HopAudio(false));
        nextFloater = nextFloat;
        targetSlice = next;
        // Set by the first successful hop and never cleared.
        hasStarted = true;
        return true;
    }

    private void Land()
    {
        // The old floater and conveyor let go before the new ones bind, so landing again on the
        // same floater unbinds it and then binds it again.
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
        // The slice counts as a conveyor only when it is a StarshipConveyor; otherwise conveyor
        // becomes null.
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
        if (hero.doesStep)
        {
            slice.Step(groundPosition, transform.rotation);
        }
        slice.UseBackgroundColor();

        // The lane's death check is skipped while the player stands on a floater.
        if (floater == null && slice.DeathAt((int)Mathf.Round(groundPosition.x)))
        {
            Die();
        }
    }

    private void Die()
    {
        // Calls after the first do nothing.
        if (isDead)
        {
            return;
        }
        isDead = true;
        health = 0;
        hero.audio.PlayOneShot(hero.DeathAudio());
        hero.Die(DeathState.Crumble);
        GameCamera.DoDeathEffect();
    }

    public void Damage(int damage, bool b)
    {
        if (isDead)
        {
            return;
        }
        // With the default health of 3, three one-point hits kill. Every hit, fatal or not, plays
        // the damage effect.
        health -= damage;
        GameCamera.DoDamageEffect();
        if (health <= 0)
        {
            Die();
        }
    }

    // A ship shocker's beam collider is enabled only while its beam is on.
    void OnTriggerEnter(Collider other)
    {
        ShipShocker shocker = other.GetComponentInParent<ShipShocker>();
        // Only the shocker's two beam colliders hurt the player; its other colliders are ignored.
        if (shocker != null && (other == shocker.lCollider || other == shocker.bCollider))
        {
            Damage(1, false);
        }
    }

    public void Squash()
    {
        Die();
    }

    public void Shift(Vector3 delta)
    {
        // Shifting the position and the target together keeps the remaining hop distance, and with
        // it the arc, unchanged.
        groundPosition += delta;
        groundTarget += delta;
        transform.position += delta;
    }

    public void ShiftRightForTutorial()
    {
        Shift(Vector3.right);
    }

    static Vector3 StepOf(Direction direction)
    {
        return direction == Direction.Forward ? Vector3.forward : direction == Direction.Back ? Vector3.back
            : direction == Direction.Left ? Vector3.left : direction == Direction.Right ? Vector3.right : Vector3.zero;
    }

    public int SliceIndex()
    {
        // Before a slice is assigned, the index is the rounded z of the ground position.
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

    public Weapon HeldWeapon()
    {
        return weapon;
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
