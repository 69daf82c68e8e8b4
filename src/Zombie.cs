/*
 * An enemy whose arms come off in stages as health drops and which bursts into gibs when it dies.
 * Create calls Grenadier.Create or Gunner.Create with equal chance, and CreateScoreZombie calls
 * Gunner.Create. Damage and explode treat each gib by destruction effect: fire ignites a Burner,
 * and laser melts the gib and floats it upward. Electricity, handled in explode only, spawns a
 * shock effect instead of gibbing, and any other effect just pushes the gib with the hit force.
 */
using UnityEngine;

public class Zombie : Enemy {
	/// <summary>
	/// Multiplies a gib's ttl before gibbing, but only when isScoreZombie is set.
	/// </summary>
	private const float scoreGibsTTLMultiplier = 2.0f;

	public Gibs leftArm;
	public Gibs rightArm;
	public Transform headTransform;
	private bool isScoreZombie = false;
	private bool isFriendZombie = false;

	public Transform HeadTransform() { return headTransform; }

	public static Enemy Create(Slice slice, int x, MainPlayer player = null) {
		if (Random.Range(0, 2) == 0)
			return Grenadier.Create(slice, x);
		return Gunner.Create(slice, x);
	}

	public static Enemy CreateScoreZombie(Slice slice, int x, GameServiceManager.TopScore ts)
	{
		return Gunner.Create(slice, x);
	}
    
	private void Awake()
	{
	}

    public override bool Damage(int damage, Vector3 position, Vector3 force, DestructionEffect effect, bool isWeapon = false)
    {
        // An already-dead zombie reports dead again without taking damage or gibbing a second
        // time.
        if (health <= 0)
            return true;

        health -= damage;
        if (health <= 0)
        {
            explode(force, effect, isWeapon);
            
            return true;
        }
		// Arms come off by health after the hit: 2 drops the left arm and 1 drops the right. A
		// health of 3 hit twice for 1 drops both arms in turn. A single hit from 3 to 1 drops only
		// the right arm, so the left stays on until the death explosion.
		if (health <= 1)
        {
         	if (isScoreZombie)
				rightArm.ttl *= scoreGibsTTLMultiplier;

			rightArm.StartGibbing();

			// Fire and the default case pass on the hit force. Laser instead zeroes gravity and
			// replaces the force with Vector3.up * 12.
			if (effect == DestructionEffect.Fire)
			{
				Burner burner = rightArm.gameObject.GetComponent<Burner>();
				if (burner != null)
					burner.Ignite();
				rightArm.AddForce(force);
			}
			else if (effect == DestructionEffect.Laser)
			{
				Melter melter = rightArm.gameObject.GetComponent<Melter>();
				if (melter != null)
					melter.Melt();
				rightArm.ZeroGravity();

				rightArm.AddForce(Vector3.up * 12);
			}
			else
			{
				rightArm.AddForce(force);
			}
         }
		else if (health <= 2)
		{
         	if (isScoreZombie)
				leftArm.ttl *= scoreGibsTTLMultiplier;

         	leftArm.StartGibbing();

			if (effect == DestructionEffect.Fire)
			{
				Burner burner = leftArm.gameObject.GetComponent<Burner>();
				if (burner != null)
					burner.Ignite();
				leftArm.AddForce(force);
			}
			else if (effect == DestructionEffect.Laser)
			{
				Melter melter = leftArm.gameObject.GetComponent<Melter>();
				if (melter != null)
					melter.Melt();
				leftArm.ZeroGravity();

				leftArm.AddForce(Vector3.up * 12);
			}
			else
			{
				leftArm.AddForce(force);
			}
		}

        // The zombie is still alive, including after hits that only removed an arm.
        return false;
    }

	protected override void explode(Vector3 force, DestructionEffect effect, bool isWeapon = false)
	{
		// Electricity skips gibbing entirely and spawns the shock effect on this transform.
		if (effect == DestructionEffect.Electricity)
		{
			ZombieShockEffect.Create(transform);
		}
		else
		{
			// Applies the same per-effect treatment used for the arms to every Gibs component
			// still found under this object.
			Gibs[] gibs = gameObject.GetComponentsInChildren<Gibs>();
			foreach (Gibs gib in gibs)
			{
				if (isScoreZombie)
					gib.ttl *= scoreGibsTTLMultiplier;

				gib.StartGibbing();

				if (effect == DestructionEffect.Fire)
				{
					Burner burner = gib.gameObject.GetComponent<Burner>();
					if (burner != null)
						burner.Ignite();
					gib.AddForce(force);
				}
				else if (effect == DestructionEffect.Laser)
				{
					Melter melter = gib.gameObject.GetComponent<Melter>();
					if (melter != null)
						melter.Melt();
					gib.ZeroGravity();
					
					gib.AddForce(Vector3.up * 12);
				}
				else
				{
					gib.AddForce(force);
				}
			 }
		}


		// Base handling runs only after the gibs have been launched.
		base.explode(force, effect, isWeapon);
	}

	protected int ActivationRange()
	{
		return 3;
	}
}
