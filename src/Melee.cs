/*
 * Grid-walking enemy that closes on the player and makes a telegraphed frontal strike. The two
 * factories differ only in prefab: each places the enemy on a slice cell, registers it there and
 * claims the cell. Attack decides when to strike and starts WarnAndHit, which plays the warning,
 * then casts a line ahead and damages the player on contact. ChooseDirection ranks moves toward
 * the player and skips ones already recorded as failed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Melee : Enemy {
	
	public AudioClip attackMissSound;
	public AudioClip attackHitSound;
	public string[] attackAnims;
	public string[] warnAnims;
	private int animIndex = 0;
	int attackLayerMask = 256;
	
	public static Melee CreateSand(Slice slice, int x) {
		GameObject go = PrefabFactory.Instance.CreateSandMelee();
		Melee m = go.GetComponent<Melee>();
		// Enemies stand at x = cell, y = surface height, z = slice index.
		m.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());
		m.groundPosition = m.transform.position;
		m.groundTarget = m.groundPosition;

		m.slice = slice;
		m.targetSlice = slice;
		slice.AddEnemy(m);
		slice.Claim(x);
		m.curClaim = x;
		return m;
	}
	
	public static Melee CreateRed(Slice slice, int x) {
		GameObject go = PrefabFactory.Instance.CreateRedMelee();
		Melee m = go.GetComponent<Melee>();
		m.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());
		m.groundPosition = m.transform.position;
		m.groundTarget = m.groundPosition;

		m.slice = slice;
		m.targetSlice = slice;
		slice.AddEnemy(m);
		slice.Claim(x);
		m.curClaim = x;
		return m;
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
	}
    protected override bool Attack() {
        if (player == null) {
            TurnToGrid();
            return false;
        }
        // Range is measured on the ground plane only, from the player's ground target rather than
        // its current position.
        Vector3 dist = player.GroundTarget() - groundPosition;
        dist.y = 0;
        float flatDist = dist.magnitude;
        // Both range bounds are exclusive; the cooldown spans the warning, the strike and a random
        // rest, so the next strike cannot start until this one is over.
        if (!primaryAttackCoolingDown && flatDist > minPrimaryAttackRange && flatDist < maxPrimaryAttackRange) {
			primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
			primaryAttackCoolingDown = true;
			movementCoolDownRemaining = 0.5f;
			movementCoolingDown = false;
			turnDirection = dist.normalized;
            isTurning = true;
            isAttacking = true;
            StartCoroutine(WarnAndHit());
			// StartCoroutine has already run WarnAndHit up to its first wait, so Warn and Hit use
			// the index after this step; with three attack animations it goes 1, 2, 0, 1.
			animIndex = (animIndex + 1) % attackAnims.Length;
			return true;
        }
        TurnToGrid();
        return false;
    }
	
	void TurnToGrid() {
		// Snaps the facing to the stronger axis, with ties going to z; (0.6, 0, -0.8) becomes
		// back.
		if (Mathf.Abs(turnDirection.x) > Mathf.Abs(turnDirection.z)) {
			if (turnDirection.x < 0)
				turnDirection = Vector3.left;
			else
				turnDirection = Vector3.right;
		} else {
			if (turnDirection.z < 0)
				turnDirection = Vector3.back;
			else
				turnDirection = Vector3.forward;
		}
		isTurning = true;
	}

    IEnumerator WarnAndHit() {
        // The warning animation starts a quarter of the way into the warning period, and the
        // strike lands at its end.
        yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.25f);
        Warn();
        yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.75f);
        Hit();
    }

    void Warn() {
        // The index cycles over attackAnims, so a warnAnims entry may be absent and is then not
        // played.
        if (animIndex < warnAnims.Length)
            animation.Play(warnAnims[animIndex]);
    }

    void Hit() {
        isAttacking = false;
        RaycastHit ray;
        // A line from half a unit above the ground position runs forward up to the maximum range
        // against the attack layer mask; any hit damages the main player. A hit holds movement for
        // 2 seconds, a miss for 0.5.
        if (Physics.Linecast(groundPosition + Vector3.up * 0.5f, groundPosition + Vector3.up * 0.5f + (transform.forward.normalized * maxPrimaryAttackRange), out ray, attackLayerMask)) {
            MainPlayer.Instance.Damage(primaryAttackDamage, false);
            movementCoolDownRemaining = 2f;
            movementCoolingDown = true;
            if (attackHitSound != null)
                AudioSource.PlayClipAtPoint(attackHitSound, transform.position);
        } else {
			movementCoolDownRemaining = 0.5f;
			movementCoolingDown = true;
            if (attackMissSound != null)
                AudioSource.PlayClipAtPoint(attackMissSound, transform.position);
        }
		if (animIndex < attackAnims.Length)
			animation.Play(attackAnims[animIndex]);
    }

	protected override Vector3 ChooseDirection ()
	{
		// Returns zero and records None when every allowed direction has already failed.
		Vector3 direction = Vector3.zero;
		Direction dir = Direction.None;
		Vector3 distance = player.transform.position - (groundPosition);
		
		// On a floater the enemy always heads back.
		if (curFloater != null) {
			direction = Vector3.back;
			dir = Direction.Back;
		} else if (slice.Index() == player.SliceIndex() && !player.IsDead()) {
			// On the player's slice it goes sideways toward the player first: left when the player
			// is to the left, right otherwise.
			if (distance.x < 0 && !failedDirections.Contains(Direction.Left)) {
				direction = Vector3.left;
				dir = Direction.Left;
			} else if (!failedDirections.Contains(Direction.Right)) {
				direction = Vector3.right;
				dir = Direction.Right;
			} else if (!failedDirections.Contains(Direction.Back)) {
				direction = Vector3.back;
				dir = Direction.Back;
			} else if (!failedDirections.Contains(Direction.Forward)) {
				direction = Vector3.forward;
				dir = Direction.Forward;
			}
		}
		else if (slice.Index() < player.SliceIndex() && !player.IsDead()) {
			// Behind the player's slice it steps forward first.
			if (!failedDirections.Contains(Direction.Forward)) {
				direction = Vector3.forward;
				dir = Direction.Forward;
			} else if (distance.x < 0 && !failedDirections.Contains(Direction.Left)) {
				direction = Vector3.left;
				dir = Direction.Left;
			} else if (!failedDirections.Contains(Direction.Right)) {
				direction = Vector3.right;
				dir = Direction.Right;
			} else if (!failedDirections.Contains(Direction.Back)) {
				direction = Vector3.back;
				dir = Direction.Back;
			}
		}
		else if (Mathf.Round(groundPosition.x) == Mathf.Round(player.transform.position.x) && !player.IsDead()) {
			if (!failedDirections.Contains(Direction.Back)) {
				direction = Vector3.back;
				dir = Direction.Back;
			} else if (distance.x < 0 && !failedDirections.Contains(Direction.Left)) {
				direction = Vector3.left;
				dir = Direction.Left;
			} else if (!failedDirections.Contains(Direction.Right)) {
				direction = Vector3.right;
				dir = Direction.Right;
			} else if (!failedDirections.Contains(Direction.Forward)) {
				direction = Vector3.forward;
				dir = Direction.Forward;
			}	
		}
		else if (Mathf.Abs(distance.x) > Mathf.Abs(distance.z)) {
			if (distance.x < 0 && !failedDirections.Contains(Direction.Left)) {
				direction = Vector3.left;
				dir = Direction.Left;
			} else if (distance.x > 0 && !failedDirections.Contains(Direction.Right)) {
				direction = Vector3.right;
				dir = Direction.Right;
			} else if (distance.z < 0 && !failedDirections.Contains(Direction.Back)) {
				direction = Vector3.back;
				dir = Direction.Back;
			} else if (!failedDirections.Contains(Direction.Forward)) {
				direction = Vector3.forward;
				dir = Direction.Forward;
			}
		}
		else {
			if (distance.z < 0 && !failedDirections.Contains(Direction.Back)) {
				direction = Vector3.back;
				dir = Direction.Back;
			} else if (distance.z > 0 && !failedDirections.Contains(Direction.Forward)) {
				direction = Vector3.forward;
				dir = Direction.Forward;
			} else if (distance.x < 0 && !failedDirections.Contains(Direction.Left)) {
				direction = Vector3.left;
				dir = Direction.Left;
			} else if (!failedDirections.Contains(Direction.Right)) {
				direction = Vector3.right;
				dir = Direction.Right;
			}
		}
		
		// The chosen move is recorded as failed up front, so later calls skip it while it stays in
		// failedDirections.
		failedDirections.Add(dir);
		return direction;
	}
}
