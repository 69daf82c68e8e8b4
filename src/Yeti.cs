/*
 * Drives a melee enemy that grabs the player from a short distance, built on Enemy's update,
 * cooldown and movement state. Create places it at column x on a slice and claims that column.
 * When Attack finds the player within the range band, it faces the player and starts WarnAndGrab.
 * That coroutine poses after a quarter of the warning period and grabs at its end. Grab casts a
 * line ahead; a hit deals 100 damage to the player and holds the yeti for 2 s, a miss holds it for
 * 0.5 s. ChooseDirection ranks grid steps by the player's position and records each pick in
 * failedDirections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Yeti : Enemy
{
	public AudioClip grabMissSound;
	public AudioClip grabHitSound;

	int attackLayerMask = (1 << 8);

	public static Yeti Create (Slice slice, int x)
	{
		GameObject newGuy = PrefabFactory.Instance.CreateYeti ();
		
		Yeti y = newGuy.GetComponent<Yeti> ();
		
		// The slice index becomes z, so slices run along z and x selects the column.
		y.transform.position = new Vector3 (x, slice.SurfaceHeight (), slice.Index ());
		y.groundPosition = y.transform.position;
		y.groundTarget = y.groundPosition;
		y.slice = slice;
		y.targetSlice = slice;

		slice.AddEnemy (y);
		// Claims the column on the slice and remembers it in curClaim, so the slot is recorded as
		// taken by this yeti.
		slice.Claim (x);
		y.curClaim = x;

		return y;
	}

	protected override void Start ()
	{
		base.Start ();
	}

	protected override bool Attack ()
	{
		if (player == null) {
			TurnToGrid();
			return false;
		}

		Vector3 disp = player.GroundTarget () - groundPosition;
		
		disp.y = 0.0f;
		
		float dist = disp.magnitude;
		
		// Attacks only when not cooling down and strictly inside the range band; the attack
		// cooldown covers the warning and attack time plus a random period.
		if (!primaryAttackCoolingDown && dist > minPrimaryAttackRange && dist < maxPrimaryAttackRange) {
			primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
			primaryAttackCoolingDown = true;
			
			movementCoolDownRemaining = 0.5f;
			movementCoolingDown = false;
			turnDirection = disp.normalized;
			isTurning = true;
			isAttacking = true;
			StartCoroutine (WarnAndGrab ());

			return true;
		}

		TurnToGrid ();

		return false;
	}

	/// <summary>
	/// Snaps turnDirection to the nearest axis, with ties going to z. Example: (−0.9, 0, 0.4)
	/// becomes left.
	/// </summary>
	void TurnToGrid ()
	{
		if (Mathf.Abs (turnDirection.x) > Mathf.Abs (turnDirection.z)) {
			if (turnDirection.x < 0.0f) {
				turnDirection = Vector3.left;
			} else {
				turnDirection = Vector3.right;
			}
		} else {
			if (turnDirection.z < 0.0f) {
				turnDirection = Vector3.back;
			} else {
				turnDirection = Vector3.forward;
			}
		}
		isTurning = true;
	}

	IEnumerator WarnAndGrab ()
	{
		// The grab happens a full warning period after Attack; the pose shows at a quarter of it.
		yield return new WaitForSeconds (primaryAttackWarningPeriod * 0.25f);
		Warn ();
		yield return new WaitForSeconds (primaryAttackWarningPeriod * 0.75f);
		Grab ();
	}

	private void Warn ()
	{
		if (primaryAttackPose != string.Empty) {
			animation.Play (primaryAttackPose);
		}
	}
	
	private void Grab ()
	{
		isAttacking = false;

		RaycastHit hitInfo;
		// The line runs from half a unit above the ground position along the current facing for
		// maxPrimaryAttackRange. With a range of 2 it covers 2 units ahead, and any layer-8
		// collider on it counts as a hit.
		if (Physics.Linecast(groundPosition + Vector3.up * 0.5f, groundPosition + Vector3.up * 0.5f + transform.forward.normalized * maxPrimaryAttackRange, out hitInfo, attackLayerMask))
		{
			// A hit damages the MainPlayer instance, not the collider that was struck, and holds
			// the yeti in place for 2 s.
			MainPlayer.Instance.Damage(100, false);
			movementCoolDownRemaining = 2.0f;
			movementCoolingDown = true;
			if (grabHitSound != null) AudioSource.PlayClipAtPoint(grabHitSound, transform.position);
		}
		else 
		{
			// A miss holds the yeti for only 0.5 s before it may move again.
			movementCoolDownRemaining = 0.5f;
			movementCoolingDown = true;
			if (grabMissSound != null) AudioSource.PlayClipAtPoint(grabMissSound, transform.position);
		}
		
		if (primaryAttackAnimation != string.Empty) {
			animation.Play (primaryAttackAnimation);
		}
	}

	protected override Vector3 ChooseDirection ()
	{
		Vector3 disp = Vector3.zero;
		Direction testDir = Direction.None;
		
		Vector3 dirToPlayer = player.transform.position - groundPosition;
		
		// While on a floater the only choice is back. Otherwise the priorities are: in the
		// player's slice, sideways toward the player first; in a lower slice, forward first; in
		// the player's column with a live player, this slice is past the player's, so back first;
		// else along the larger axis of the gap.
		if (curFloater != null) {
			disp = Vector3.back;
			testDir = Direction.Back;
		} else if (slice.Index () == player.SliceIndex () && !player.IsDead()) {			
			if (dirToPlayer.x < 0.0f && failedDirections.Contains (Direction.Left) == false) {
				disp = Vector3.left;
				testDir = Direction.Left;
			} else if (failedDirections.Contains (Direction.Right) == false) {
				disp = Vector3.right;
				testDir = Direction.Right;
			} else if (failedDirections.Contains (Direction.Back) == false) {
				disp = Vector3.back;
				testDir = Direction.Back;
			} else if (failedDirections.Contains (Direction.Forward) == false) {
				disp = Vector3.forward;
				testDir = Direction.Forward;
			}
		} else if (slice.Index () < player.SliceIndex () && !player.IsDead()) {		
			if (failedDirections.Contains (Direction.Forward) == false) {
				disp = Vector3.forward;
				testDir = Direction.Forward;
			} else if (dirToPlayer.x < 0.0f && failedDirections.Contains (Direction.Left) == false) {
				disp = Vector3.left;
				testDir = Direction.Left;
			} else if (failedDirections.Contains (Direction.Right) == false) {
				disp = Vector3.right;
				testDir = Direction.Right;
			} else if (failedDirections.Contains (Direction.Back) == false) {
				disp = Vector3.back;
				testDir = Direction.Back;
			}
		} else if (Mathf.Round (groundPosition.x) == Mathf.Round (player.transform.position.x) && !player.IsDead()) {
			if (failedDirections.Contains (Direction.Back) == false) {
				disp = Vector3.back;
				testDir = Direction.Back;
			} else if (dirToPlayer.x < 0.0f && failedDirections.Contains (Direction.Left) == false) {
				disp = Vector3.left;
				testDir = Direction.Left;
			} else if (failedDirections.Contains (Direction.Right) == false) {
				disp = Vector3.right;
				testDir = Direction.Right;
			} else if (failedDirections.Contains (Direction.Forward) == false) {
				disp = Vector3.forward;
				testDir = Direction.Forward;				
			}			
		} else if (Mathf.Abs (dirToPlayer.x) > Mathf.Abs (dirToPlayer.z)) {			
			if (dirToPlayer.x < 0.0f && failedDirections.Contains (Direction.Left) == false) {
				disp = Vector3.left;				
				testDir = Direction.Left;
			} else if (dirToPlayer.x > 0.0f && failedDirections.Contains (Direction.Right) == false) {
				disp = Vector3.right;				
				testDir = Direction.Right;
			} else if (dirToPlayer.z < 0.0f && failedDirections.Contains (Direction.Back) == false) {
				disp = Vector3.back;				
				testDir = Direction.Back;
			} else if (failedDirections.Contains (Direction.Forward) == false) {
				disp = Vector3.forward;				
				testDir = Direction.Forward;
			}
		} else {
			if (dirToPlayer.z < 0.0f && failedDirections.Contains (Direction.Back) == false) {
				disp = Vector3.back;				
				testDir = Direction.Back;
			} else if (dirToPlayer.z > 0.0f && failedDirections.Contains (Direction.Forward) == false) {
				disp = Vector3.forward;				
				testDir = Direction.Forward;
			} else if (dirToPlayer.x < 0.0f && failedDirections.Contains (Direction.Left) == false) {
				disp = Vector3.left;				
				testDir = Direction.Left;
			} else if (failedDirections.Contains (Direction.Right) == false) {
				disp = Vector3.right;				
				testDir = Direction.Right;
			}
		}		
		
		// Records the pick so a later call skips it while failedDirections keeps it. If every
		// candidate has already failed, disp stays zero and None is recorded.
		failedDirections.Add (testDir);
		
		return disp;
	}
}
