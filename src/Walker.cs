/*
 * Drives an enemy that shoots in an arc at the player and walks on a grid of slices, built on
 * Enemy's update, cooldown and movement state. Create places it at column x on a slice's surface.
 * When the base class asks it to Attack and the player is within the range band, it sets cooldowns
 * and starts WarnAndShoot, which poses, then fires from each muzzle at a target taken when the
 * attack began. The head pitches toward an arc angle during an attack and eases back to its base
 * rotation when ChooseDirection next picks a step. ChooseDirection ranks directions by where the
 * player is and records each pick in failedDirections.
 */
using UnityEngine;
using System.Collections;

public class Walker : Enemy
{
	public Transform[] muzzleTransforms;	
	public GameObject bulletProjectile;
	public AudioClip shootAudio;

	public Transform headPivot;
	Quaternion baseHeadRotation;
	Quaternion targetHeadRotation;

	Vector3 shotTarget;	

	int checkLayerMask = (1 << 9) | (1 << 10);
	int shootLayerMask = (1 << 9) | (1 << 10) | (1 << 11);

	public static Walker Create (Slice slice, int x)
	{
		GameObject newGuy = PrefabFactory.Instance.CreateWalker ();
		
		Walker w = newGuy.GetComponent<Walker> ();
		
		// The slice index becomes the z coordinate, so slices run along z and x selects the
		// column.
		w.transform.position = new Vector3 (x, slice.SurfaceHeight (), slice.Index ());
		w.groundPosition = w.transform.position;
		w.groundTarget = w.groundPosition;
		w.slice = slice;
		w.targetSlice = slice;

		slice.AddEnemy (w);
		
		return w;
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();

		baseHeadRotation = headPivot.localRotation;
		targetHeadRotation = baseHeadRotation;
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();

		// Eases the head toward the current target pitch at no more than 90 degrees per second, so
		// aim changes turn smoothly.
		headPivot.localRotation = Quaternion.RotateTowards (headPivot.localRotation, targetHeadRotation, Time.deltaTime * 90.0f);
	}

	protected override bool Attack ()
	{
		if (player == null) {
			TurnToGrid();
			return false;
		}

		Vector3 muzzlePosition = groundPosition;

		if (muzzleTransforms.Length > 0) {
			muzzlePosition = Vector3.zero;
			foreach (Transform muzzle in muzzleTransforms) {
				muzzlePosition += muzzle.position;
				muzzlePosition /= muzzleTransforms.Length;
			}
		}

		Vector3 disp = player.GroundTarget () - groundPosition;

		disp.y = 0.0f;

		float dist = disp.magnitude;

		// Attacks only when not cooling down and strictly inside the range band. Both cooldowns
		// cover the warning and attack time plus a random period, which blocks walking until the
		// shot is over.
		if (!primaryAttackCoolingDown && dist > minPrimaryAttackRange && dist < maxPrimaryAttackRange) {
			primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
			primaryAttackCoolingDown = true;
			
			movementCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minHopPeriod, maxHopPeriod);
			movementCoolingDown = true;
			turnDirection = disp.normalized;
			isTurning = true;
			isAttacking = true;
			StartCoroutine (WarnAndShoot ());

			// The aim point is fixed now, half a unit below the player's ground target, so a
			// player who moves during the warning is shot at where they were.
			shotTarget = player.GroundTarget() - Vector3.up * 0.5f;

			// shoot in an arc.
			float camHeight = Mathf.Abs(headPivot.position.y - shotTarget.y);
			// Pitch from the vertical: atan(dist/height) in degrees, less 90, plus 10 to lift the
			// arc. Example: dist 3 and height 3 give 45, so the angle is −90 + 45 + 10 = −35 about
			// the x axis.
			float angle = -90 + (180.0f/Mathf.PI) * Mathf.Atan(dist/camHeight) + 10.0f;


			targetHeadRotation = Quaternion.AngleAxis(angle, Vector3.right) * baseHeadRotation; 			

			return true;
		}

		TurnToGrid ();

		return false;
	}

	/// <summary>
	/// Snaps turnDirection to the nearest axis so the body faces along the grid, with ties going to
	/// z. Example: (0.6, 0, −0.8) becomes back.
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

	IEnumerator WarnAndShoot ()
	{
		// Poses at a quarter of the warning period and fires at its end, so the shot lands warning
		// period seconds after Attack.
		yield return new WaitForSeconds (primaryAttackWarningPeriod * 0.25f);
		Warn ();
		yield return new WaitForSeconds (primaryAttackWarningPeriod * 0.75f);
		Shoot ();
	}

	private void Warn ()
	{
		if (primaryAttackPose != string.Empty) {
			animation.Play (primaryAttackPose);
		}
	}
	
	private void Shoot ()
	{

		// Each muzzle fires one projectile aimed from its own position at the shared target, and
		// the shoot sound plays once per projectile.
		foreach (Transform muzzle in muzzleTransforms) {
			if (muzzle != null && bulletProjectile != null) {
				GameObject bullet = Instantiate (bulletProjectile) as GameObject;

				EnemyProjectile bulletProj = bullet.GetComponent<EnemyProjectile> ();
				
				bulletProj.Init (muzzle.position, shotTarget - muzzle.position); 
				
				if (shootAudio != null) {
					audio.PlayOneShot (shootAudio);
				}
			}
		}
		
		// Restarts the movement cooldown from the moment of firing, so walking stays blocked for a
		// full cooldown after the shot.
		movementCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minHopPeriod, maxHopPeriod);
		movementCoolingDown = true;
		isAttacking = false;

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

		// Taking a step ends any attack aim, so the head eases back to its rest pitch.
		targetHeadRotation = baseHeadRotation;
		
		return disp;
	}
}
