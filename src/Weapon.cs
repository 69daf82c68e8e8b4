using UnityEngine;

/// <summary>
/// Base class representing a weapon which can be wielded by Player, or equipped on the ship.
/// </summary>
public class Weapon : MonoBehaviour {
	public WeaponType weaponType;
	public Object playerWeaponObject;

	public float range;
	public int damage;
	public float period;
	public Piercing piercing;
	public DestructionEffect destructionEffect;
	/// <summary>
	/// Not read or spent anywhere in this class.
	/// </summary>
	public float ammo;
	private float timeSinceAttack = 0;
	protected bool triggerDown = false;

	protected PlayerWeaponModel playerWeaponModel;
	
	// Count of kills with this weapon
	protected int kills = 0;

	public AudioClip fleshImpactSound;
	/// <summary>
	/// Activates this weapon on Player.
	/// </summary>
	/// <param name="p">The Player.</param>
	public void StartHolding(MainPlayer p)
	{
		GameObject model = Instantiate(playerWeaponObject, p.transform.position, p.transform.rotation) as GameObject;
		model.transform.parent = p.transform;
		playerWeaponModel = model.GetComponent<PlayerWeaponModel>();
	}

	/// <summary>
	/// Called when the player discards this weapon, or runs out of ammo
	/// </summary>
	public void Discard()
	{
		TearDown(); // Weapon specific cleanup
		
		// Make weapon model pop off
		if (playerWeaponModel != null)
		{
			playerWeaponModel.StopEffects();
			playerWeaponModel.StartGibbing();
			// Pushes the model up and to its right with a slight backward push, then spins it
			// around its right axis so it tumbles away.
			playerWeaponModel.AddForce(playerWeaponModel.transform.up * 100 + playerWeaponModel.transform.right * 40 + playerWeaponModel.transform.forward * -10, ForceMode.Force);
			playerWeaponModel.AddTorque(playerWeaponModel.transform.right * -500);
		}
	}
	
	/// <summary>
	/// Increments the number of kills with this weapon.
	/// </summary>
	public virtual void IncrementKills()
	{
		kills++;
	}

	/// <summary>
	/// States whether or not the trigger is currently being pulled
	/// </summary>
	public bool IsAttacking()
	{
		return triggerDown;
	}

	/// <summary>
	/// Used when the player pulls the trigger while wielding this weapon
	/// </summary>
	public virtual void TriggerDown()
	{
		triggerDown = true;
	}
	/// <summary>
	/// Used when the player lets go of the trigger while wielding this weapon
	/// </summary>
	public virtual void TriggerUp()
	{
		triggerDown = false;
	}

	/// <summary>
	/// Try activating the gun.
	/// </summary>
	/// <param name="offset">Offset of the origin (position).</param>
	/// <param name="direction">The direction.</param>
	public bool Attack(Vector3 offset, Vector3 direction)
	{
		bool effectShot = false;

		// Nothing fires while the trigger is up, but the cooldown keeps running in Update.
		if (!triggerDown)
			return effectShot;

		Vector3 shotOrigin;
		Vector3 visualOrigin;
		// With a muzzle, the effect starts at the muzzle while hits are still traced from the
		// player's position, so aim does not depend on the model pose.
		if (playerWeaponModel != null && playerWeaponModel.muzzleTransform != null)
		{
			visualOrigin = playerWeaponModel.muzzleTransform.position;
			shotOrigin = MainPlayer.Instance.transform.position + offset;
		}
		else
		{
			visualOrigin = MainPlayer.Instance.transform.position + offset;
			shotOrigin = visualOrigin;
		}

		// One shot at most per period; holding the trigger fires every period. The timer resets
		// even when attack returns false.
		if (timeSinceAttack >= period)
		{
			effectShot = attack(visualOrigin, shotOrigin, direction);

			timeSinceAttack = 0;
		}

		return effectShot;
	}

	/// <summary>
	/// The attack function implemented by the subclasses
	/// </summary>
	/// <param name="visualOrigin">Origin of the visual effect.</param>
	/// <param name="shotOrigin">Origin of the shot.</param>
	/// <param name="direction">Direction.</param>
	protected virtual bool attack(Vector3 visualOrigin, Vector3 shotOrigin, Vector3 direction)
	{
		Debug.Log("Base attack");
		return true;
	}

	/// <summary>
	/// Increases the time since last shot.
	/// </summary>
	public virtual void Update()
	{
		if (GameData.gameState == GameState.PAUSED)
			return;

		// Caps the timer at period, so a long pause between shots never stores up extra shots.
		if (timeSinceAttack != period)
			timeSinceAttack = Mathf.MoveTowards(timeSinceAttack, period, Time.deltaTime);
	}

	/// <summary>
	/// Called by the level.
	/// Updates the weapon's field of influence.
	/// </summary>
	/// <param name="t">Time delta.</param>
	public virtual bool Advance(float t)
	{
		return false;
	}

	protected void PlayFleshImpactSound()
	{
		if (audio != null && fleshImpactSound != null)
			audio.PlayOneShot(fleshImpactSound);
	}

	/// <summary>
	/// Function for weapon specific cleanup
	/// </summary>
	protected virtual void TearDown() {}

}
