/*
 * Drives a ranged enemy that stands on a slice grid. The three factory methods build it from
 * different prefabs but register it the same way. Each turn, Attack decides whether to start a
 * shot, and ChooseDirection picks a hop direction toward the player. When Attack succeeds, it sets
 * the attack and movement cooldowns, turns toward the player and starts WarnAndShoot, which plays
 * the warning pose a quarter of the way into the warning period and fires at its end. Otherwise
 * the gunner squares its facing to the nearest grid axis. ChooseDirection appends every pick to
 * failedDirections, so a repeat call without that list being cleared falls through to the next
 * option.
 */
using UnityEngine;
using System.Collections;

public class Gunner : Enemy {
  public Transform muzzleTransform;
  public GameObject bulletProjectile;
  public AudioClip shootAudio;

  /// <summary>
  /// Layers 9 and 10. Attack's line-of-sight test treats anything on these layers between the
  /// gunner and the player as blocking the shot.
  /// </summary>
  private int checkLayerMask = (1 << 9) | (1 << 10);
	private int shootLayerMask = (1 << 9) | (1 << 10) | (1 << 11);

  /// <summary>
  /// Places the gunner at column x on the slice's surface, with the slice index as z, then
  /// registers it with the slice and claims that column. groundTarget starts equal to
  /// groundPosition, and targetSlice starts equal to slice. CreateSnow and CreateSand repeat these
  /// steps with other prefabs.
  /// </summary>
  public static Enemy Create(Slice slice, int x) {
    GameObject enemy = PrefabFactory.Instance.CreateGunner();
    Gunner gunner = enemy.GetComponent<Gunner>();
    gunner.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());
    gunner.groundPosition = gunner.transform.position;
    gunner.groundTarget = gunner.groundPosition;
    gunner.slice = slice;
    gunner.targetSlice = slice;

    slice.AddEnemy(gunner);
    slice.Claim(x);
    gunner.curClaim = x;

    return gunner;
  }

  public static Gunner CreateSnow(Slice slice, int x) {
    GameObject enemy = PrefabFactory.Instance.CreateSnowGunner();
    Gunner gunner = enemy.GetComponent<Gunner>();
    gunner.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());
    gunner.groundPosition = gunner.transform.position;
    gunner.groundTarget = gunner.groundPosition;
    gunner.slice = slice;
    gunner.targetSlice = slice;

    slice.AddEnemy(gunner);
    slice.Claim(x);
    gunner.curClaim = x;

    return gunner;
  }

  public static Gunner CreateSand(Slice slice, int x) {
    GameObject enemy = PrefabFactory.Instance.CreateSandGunner();
    Gunner gunner = enemy.GetComponent<Gunner>();
    gunner.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());
    gunner.groundPosition = gunner.transform.position;
    gunner.groundTarget = gunner.groundPosition;
    gunner.slice = slice;
    gunner.targetSlice = slice;

    slice.AddEnemy(gunner);
    slice.Claim(x);
    gunner.curClaim = x;

    return gunner;
  }

  protected override void Start() {
    base.Start();
  }

  protected override bool Attack() {
    // With no player there is nothing to aim at, so the gunner only squares its facing to the
    // grid.
    if(player==null) {
      TurnToGrid();
      return false;
    }
    Vector3 dirToPlayer = player.GroundTarget()-groundPosition;
    // Flattened to the ground plane, so the range checks below compare horizontal distance only.
    dirToPlayer.y = 0.0f;
    float dist = dirToPlayer.magnitude;
    RaycastHit hit;
    // Fires only when off cooldown, strictly inside the range band, and when the segment between
    // the two ground points, each raised by 0.5, is clear of layers 9 and 10.
    if(!primaryAttackCoolingDown && dist>minPrimaryAttackRange && dist<maxPrimaryAttackRange && !Physics.Linecast(groundPosition+Vector3.up*0.5f,
        player.GroundTarget()+Vector3.up*0.5f,out hit,checkLayerMask)) {
      // The cooldown spans the whole warning and attack plus a random gap. With a warning of 1, a
      // duration of 0.5 and a period of 2 to 3, the next attack is 3.5 to 4.5 seconds away.
      primaryAttackCoolDownRemaining = primaryAttackWarningPeriod+primaryAttackDuration+Random.Range(minPrimaryAttackPeriod,maxPrimaryAttackPeriod);
      primaryAttackCoolingDown = true;
      // Movement is held for the same warning and attack time, plus a random hop gap, so the
      // gunner does not hop mid-shot.
      movementCoolDownRemaining = primaryAttackWarningPeriod+primaryAttackDuration+Random.Range(minHopPeriod,maxHopPeriod);
      movementCoolingDown = true;
      turnDirection = dirToPlayer.normalized;
      isTurning = true;
      isAttacking = true;
      StartCoroutine(WarnAndShoot());
      return true;
    }
    TurnToGrid();
    return false;
  }

  /// <summary>
  /// Replaces turnDirection with the axis of its larger component, keeping the sign, so (-0.8, 0,
  /// 0.6) becomes left. Equal magnitudes, including a zero vector, go to the z axis, so zero
  /// becomes forward.
  /// </summary>
  void TurnToGrid() {
    if(Mathf.Abs(turnDirection.x)>Mathf.Abs(turnDirection.z)) {
      if(turnDirection.x<0.0f) {
        turnDirection = Vector3.left;
      } else {
        turnDirection = Vector3.right;
      }
    } else {
      if(turnDirection.z<0.0f) {
        turnDirection = Vector3.back;
      } else {
        turnDirection = Vector3.forward;
      }
    }
    isTurning = true;
  }

  /// <summary>
  /// Splits the warning period 25/75. With a 2 second warning, the pose plays at 0.5 seconds and
  /// the shot fires at 2 seconds.
  /// </summary>
  IEnumerator WarnAndShoot() {
    yield return new WaitForSeconds(primaryAttackWarningPeriod*0.25f);
    Warn();
    yield return new WaitForSeconds(primaryAttackWarningPeriod*0.75f);
    Shoot();
  }

  void Warn() {
    if(primaryAttackPose!=string.Empty) {
      animation.Play(primaryAttackPose);
    }
  }

  void Shoot() {
    // Uses the facing at the moment of firing, so the turn started in Attack sets the aim.
    Vector3 shootDir = transform.forward;
    // A missing muzzle or projectile skips only the bullet and its sound; the cooldown reset and
    // the animation below still run.
    if(muzzleTransform!=null && bulletProjectile!=null) {
      GameObject bullet = Instantiate(bulletProjectile) as GameObject;
      EnemyProjectile projectile = bullet.GetComponent<EnemyProjectile>();
      projectile.Init(muzzleTransform.position,shootDir);
			if(shootAudio!=null) {
				audio.PlayOneShot(shootAudio);
			}
    }

    // Restarts the movement cooldown from the shot, so the gunner stays put for another full
    // warning, duration and hop gap after firing.
    movementCoolDownRemaining = primaryAttackWarningPeriod+primaryAttackDuration+Random.Range(minHopPeriod,maxHopPeriod);
    movementCoolingDown = true;
    isAttacking = false;
    if(primaryAttackAnimation!=string.Empty) {
      animation.Play(primaryAttackAnimation);
    }

  }

  /// <summary>
  /// Each branch lists directions in priority order and takes the first one not in
  /// failedDirections. If every listed direction is excluded, the result is Vector3.zero and
  /// Direction.None is recorded.
  /// </summary>
  protected override Vector3 ChooseDirection() {
    Vector3 chosenDirection = Vector3.zero;
    Direction direction = Direction.None;
    Vector3 dirToPlayer = player.transform.position-groundPosition;

    if(curFloater!=null) {
      // While curFloater is set, the gunner steps back regardless of where the player is.
      chosenDirection = Vector3.back;
      direction = Direction.Back;
    } else if(slice.Index()==player.SliceIndex()&&!player.IsDead()) {
      if(dirToPlayer.x<0.0f && !failedDirections.Contains(Direction.Left)) {
        chosenDirection = Vector3.left; // player is to my left
        direction = Direction.Left;
      } else if(!failedDirections.Contains(Direction.Right)) {
        chosenDirection = Vector3.right;
        direction = Direction.Right;
      } else if(!failedDirections.Contains(Direction.Back)) {
        chosenDirection = Vector3.back;
        direction = Direction.Back;
      } else if(!failedDirections.Contains(Direction.Forward)) {
        chosenDirection = Vector3.forward;
        direction = Direction.Forward;
      }
    } else if(slice.Index()<player.SliceIndex() && !player.IsDead()) {
      if(!failedDirections.Contains(Direction.Forward)) {
        chosenDirection = Vector3.forward;
        direction = Direction.Forward;
      } else if(dirToPlayer.x<0.0f && !failedDirections.Contains(Direction.Left)) {
        chosenDirection = Vector3.left; // player is to my left
        direction = Direction.Left;
      } else if(!failedDirections.Contains(Direction.Right)) {
        chosenDirection = Vector3.right;
        direction = Direction.Right;
      } else if(!failedDirections.Contains(Direction.Back)) {
        chosenDirection = Vector3.back;
        direction = Direction.Back;
      }
    } else if(Mathf.Round(groundPosition.x)==Mathf.Round(player.transform.position.x) && !player.IsDead()) {
      if(!failedDirections.Contains (Direction.Back)) {
        chosenDirection = Vector3.back;
        direction = Direction.Back;
      } else if(dirToPlayer.x<0.0f && !failedDirections.Contains(Direction.Left)) {
        chosenDirection = Vector3.left;
        direction = Direction.Left;
      } else if(!failedDirections.Contains(Direction.Right)) {
        chosenDirection = Vector3.right;
        direction = Direction.Right;
      } else if(!failedDirections.Contains(Direction.Forward)) {
        chosenDirection = Vector3.forward;
        direction = Direction.Forward;
      }
  	} else if(Mathf.Abs(dirToPlayer.x)>Mathf.Abs(dirToPlayer.z)) {
      // player is farther left/right than above/below
      if(dirToPlayer.x<0.0f && !failedDirections.Contains(Direction.Left)) { // player is to the left
        chosenDirection = Vector3.left;
        direction = Direction.Left;
      } else if(dirToPlayer.x>0.0f && !failedDirections.Contains(Direction.Right)) { // player is to the right
        // Example: dirToPlayer (3, 0, -1) picks Right. If Right is excluded, the z test picks
        // Back.
        chosenDirection = Vector3.right;
        direction = Direction.Right;
      } else if(dirToPlayer.z<0.0f && !failedDirections.Contains(Direction.Back)) { // player is behind
        chosenDirection = Vector3.back;
        direction = Direction.Back;
      } else if(!failedDirections.Contains(Direction.Forward)) {
        chosenDirection = Vector3.forward;
        direction = Direction.Forward;
      }
    } else {
      // Player mostly ahead or behind, or exactly diagonal: move along z first, then left, then
      // right. With dirToPlayer at zero this ends at Right.
      if(dirToPlayer.z<0.0f && !failedDirections.Contains(Direction.Back)) { // player is behind
        chosenDirection = Vector3.back;
        direction = Direction.Back;
      } else if(dirToPlayer.z>0.0f && !failedDirections.Contains(Direction.Forward)) {
        chosenDirection = Vector3.forward;
        direction = Direction.Forward;
      } else if(dirToPlayer.x<0.0f && !failedDirections.Contains(Direction.Left)) { // player is to the left
        chosenDirection = Vector3.left;
        direction = Direction.Left;
      } else if(!failedDirections.Contains(Direction.Right)) {
        chosenDirection = Vector3.right;
        direction = Direction.Right;
      }
    }
    // Recorded even when it is None, so the next call skips this choice.
    failedDirections.Add(direction);
    return chosenDirection;
  }

}
