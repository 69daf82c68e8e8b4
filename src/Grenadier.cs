/*
 * Enemy that lobs grenades at the player. Create builds one from a prefab, stands it on the slice
 * surface and registers it with the slice. Attack throws only when off cooldown, within range and
 * with a clear line to the player. Otherwise it snaps its facing to the nearest axis. A throw runs
 * as a chain of coroutines: part of the warning period passes, the pose plays, the rest passes,
 * then the throw animation plays and the grenade launches once the clip has finished.
 * ChooseDirection picks one axis step by a priority order that depends on where the player is, and
 * skips directions already tried.
 */
using UnityEngine;
using System.Collections;

public class Grenadier : Enemy {
	public float attackWarningPeriod;
	public Transform handTransform;
	
	private int checkLayerMask = 1024;
	
	public static Grenadier Create(Slice slice, int x) {
		GameObject grenadierObject = PrefabFactory.Instance.CreateGrenadier();
		Grenadier grenadier = grenadierObject.GetComponent<Grenadier>();
		// The slice index is used as the z coordinate and x as the column within the slice.
		grenadier.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());
		grenadier.groundPosition = grenadier.transform.position;
		grenadier.groundTarget = grenadier.groundPosition;
		grenadier.slice = slice;
		grenadier.targetSlice = slice;
		slice.AddEnemy(grenadier);
		// The claimed column is stored in curClaim so it can be matched up later.
		slice.Claim(x);
		grenadier.curClaim = x;
		return grenadier;
	}
	
	protected override void Start() {
		base.Start();
	}
	
	protected override bool Attack() {
		if(player == null) {
			TurnToGrid();
			return false;
		}
		
		// Height is flattened so range checks use ground distance only.
		Vector3 toPlayer = player.GroundTarget() - groundPosition;
		toPlayer.y = 0.0f;
		float distance = toPlayer.magnitude;
		RaycastHit hit;
		// The linecast runs half a unit above ground between both positions; any hit on
		// checkLayerMask blocks the throw.
		if(!primaryAttackCoolingDown && distance > minPrimaryAttackRange && distance < maxPrimaryAttackRange && !Physics.Linecast(groundPosition + (Vector3.up * 0.5f), player.GroundTarget() + (Vector3.up * 0.5f), out hit, checkLayerMask)) {
			// The cooldown spans the warning, the attack and a random pause; with a warning of 1,
			// a duration of 0.5 and a range of 2 to 4, the next attack waits 3.5 to 5.5 seconds.
			primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
			primaryAttackCoolingDown = true;
			// Movement is not locked during the wind-up; LaunchGrenade starts a half-second
			// movement pause after the release.
			movementCoolDownRemaining = 0.5f;
			movementCoolingDown = false;
			turnDirection = toPlayer.normalized;
			isTurning = true;
			isAttacking = true;
			StartCoroutine(WarnAndThrow(distance));
			return true;
		}
		TurnToGrid();
		return false;
	}
	
	private void TurnToGrid() {
		// The facing snaps to whichever axis dominates, and ties go to z; (0.6, 0, -0.8) becomes
		// back.
		if(Mathf.Abs(turnDirection.x) > Mathf.Abs(turnDirection.z)) {
			if(turnDirection.x < 0) {
				turnDirection = Vector3.left;
			}
			else {
				turnDirection = Vector3.right;
			}
		}
		else {
			if(turnDirection.z < 0) {
				turnDirection = Vector3.back;
			}
			else {
				turnDirection = Vector3.forward;
			}
		}
		isTurning = true;
	}
	
	private IEnumerator WarnAndThrow(float distance) {
		// The warning period is split a quarter before the pose and three quarters after it.
		yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.25f);
		Warn();
		yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.75f);
		Throw(distance);
	}
	
	private void Warn() {
		if(primaryAttackPose != string.Empty) {
			animation.Play(primaryAttackPose);
		}
	}
	
	private void Throw(float distance) {
		if(primaryAttackAnimation != string.Empty) {
			animation.Play(primaryAttackAnimation);
			// The launch waits for the clip's full length, so the grenade leaves at the end of the
			// animation.
			StartCoroutine(WaitThenLaunchGrenade(animation.GetClip(primaryAttackAnimation).length, distance));
		}
		else {
			LaunchGrenade(distance);
		}
	}
	
	private IEnumerator WaitThenLaunchGrenade(float waitTime, float distance) {
		yield return new WaitForSeconds(waitTime);
		LaunchGrenade(distance);
	}
	
	private void LaunchGrenade(float distance) {
		Grenade grenade = Grenade.Create(handTransform.position, handTransform.rotation);
		// The direction is two parts forward to one part up, about 27 degrees above horizontal,
		// scaled by 550 times the distance; a target 4 units away gets 2200.
		grenade.AddForce(((transform.forward * 2.0f) + transform.up).normalized * 550.0f * distance, ForceMode.Force);
		grenade.AddTorque(grenade.transform.right * -2000.0f);
		movementCoolDownRemaining = 0.5f;
		movementCoolingDown = true;
		isAttacking = false;
	}
	
	protected override Vector3 ChooseDirection() {
		Vector3 dir = Vector3.zero;
		Direction curDirection = Direction.None;
		// The objective uses the player's transform position, not its ground target.
		Vector3 objective = player.transform.position - groundPosition;
		
		// While curFloater is set, the step is always back, even if back has already failed.
		if(curFloater != null) {
			dir = Vector3.back;
			curDirection = Direction.Back;
		}
		else if(slice.Index() == player.SliceIndex() && !player.IsDead()) {
			// In the player's slice, it closes along x, then tries right, back and forward.
			if(objective.x < 0.0f && !failedDirections.Contains(Direction.Left)) {
				dir = Vector3.left;
				curDirection = Direction.Left;
			}
			else if(!failedDirections.Contains(Direction.Right)) {
				dir = Vector3.right;
				curDirection = Direction.Right;
			}
			else if(!failedDirections.Contains(Direction.Back)) {
				dir = Vector3.back;
				curDirection = Direction.Back;
			}
			else if(!failedDirections.Contains(Direction.Forward)) {
				dir = Vector3.forward;
				curDirection = Direction.Forward;
			}
		}
		else if(slice.Index() < player.SliceIndex() && !player.IsDead()) {
			if(!failedDirections.Contains(Direction.Forward)) {
				dir = Vector3.forward;
				curDirection = Direction.Forward;
			}
			else if(objective.x < 0.0f && !failedDirections.Contains(Direction.Left)) {
				dir = Vector3.left;
				curDirection = Direction.Left;
			}
			else if(!failedDirections.Contains(Direction.Right)) {
				dir = Vector3.right;
				curDirection = Direction.Right;
			}
			else if(!failedDirections.Contains(Direction.Back)) {
				dir = Vector3.back;
				curDirection = Direction.Back;
			}
		}
		else if(Mathf.Round(groundPosition.x) == Mathf.Round(player.transform.position.x) && !player.IsDead()) {
			if(!failedDirections.Contains(Direction.Back)) {
				dir = Vector3.back;
				curDirection = Direction.Back;
			}
			else if(objective.x < 0.0f && !failedDirections.Contains(Direction.Left)) {
				dir = Vector3.left;
				curDirection = Direction.Left;
			}
			else if(!failedDirections.Contains(Direction.Right)) {
				dir = Vector3.right;
				curDirection = Direction.Right;
			}
			else if(!failedDirections.Contains(Direction.Forward)) {
				dir = Vector3.forward;
				curDirection = Direction.Forward;
			}
		}
		else if(Mathf.Abs(objective.x) > Mathf.Abs(objective.z)) {
			if(objective.x < 0.0f && !failedDirections.Contains(Direction.Left)) {
				dir = Vector3.left;
				curDirection = Direction.Left;
			}
			else if(objective.x > 0.0f && !failedDirections.Contains(Direction.Right)) {
				dir = Vector3.right;
				curDirection = Direction.Right;
			}
			else if(objective.z < 0.0f && !failedDirections.Contains(Direction.Back)) {
				dir = Vector3.back;
				curDirection = Direction.Back;
			}
			else if(!failedDirections.Contains(Direction.Forward)) {
				dir = Vector3.forward;
				curDirection = Direction.Forward;
			}
		}
		else {
			if(objective.z < 0.0f && !failedDirections.Contains(Direction.Back)) {
				dir = Vector3.back;
				curDirection = Direction.Back;
			}
			else if(objective.z > 0.0f && !failedDirections.Contains(Direction.Forward)) {
				dir = Vector3.forward;
				curDirection = Direction.Forward;
			}
			else if(objective.x < 0.0f && !failedDirections.Contains(Direction.Left)) {
				dir = Vector3.left;
				curDirection = Direction.Left;
			}
			else if(!failedDirections.Contains(Direction.Right)) {
				dir = Vector3.right;
				curDirection = Direction.Right;
			}
		}
		
		// The choice is recorded so later calls skip it; if every option is excluded, the result
		// is zero and Direction.None is added.
		failedDirections.Add(curDirection);
		return dir;
	}
}
