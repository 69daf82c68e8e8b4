/*
 * Melee attack for a hero: a sphere cast along the swing finds colliders, and the nearest one is
 * handled as an enemy, a turret or an obstacle. Every branch sets success, so only that nearest
 * collider is affected. If the hero can deflect, projectiles in a small sphere in front are turned
 * back. A miss sound plays only when nothing was hit or deflected.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeleeHero : Hero {
	public GameObject[] primaryAttackEffects;
	public GameObject[] secondaryAttackEffects;
	const float meleeSphereRadius = 0.25f;
	const int layerMask = 3584;
	public bool canDeflectProjectiles = false;
	const int projectileLayerMask = 67108864;

	protected override void primaryAttack(Vector3 origin, Vector3 direction) {
		List<GameObject> alreadyKilled = new List<GameObject>();
		int numKills = 0;
		List<GameObject> alreadyHit = new List<GameObject>();
		RaycastHit[] rays;
		List<RaycastHit> hits = new List<RaycastHit>();

		rays = Physics.SphereCastAll (origin, meleeSphereRadius, direction, primaryAttackRange, layerMask);
		foreach (RaycastHit ray in rays) {
			hits.Add (ray);
		}

		bool success = false;
		// Picks the smallest-distance hit by a linear scan, since SphereCastAll returns hits in no
		// guaranteed order.
		while (hits.Count > 0 && !success) {
			RaycastHit ray = hits[0];
			foreach (RaycastHit hit in hits) {
				if (hit.distance < ray.distance)
					ray = hit;
			}
			Enemy enemyHit = ray.collider.gameObject.GetComponent<Enemy>();
			// An Enemy on the collider itself takes precedence; a turret is looked up from the
			// collider up through its parents.
			Turret turretHit = ray.collider.gameObject.GetComponentInParent<Turret>();
			if (turretHit == null) {
				turretHit = ray.collider.GetComponent<Turret>();
			}			

			if (enemyHit != null && !alreadyHit.Contains(enemyHit.gameObject)) {
				alreadyHit.Add(enemyHit.gameObject);
				// Enemies get a knockback of the swing direction times 100 times the force
				// multiplier; turrets below take damage only.
				bool killed = enemyHit.Damage(primaryAttackDamage, ray.point, direction * 100f * primaryAttackForceMultiplier, primaryAttackDestructionEffect);
                // Kills are counted once per object and reported to the game service.
                if (killed && !alreadyKilled.Contains(enemyHit.gameObject)) {
					alreadyKilled.Add(enemyHit.gameObject);
					GameServiceManager.Instance.RecordKill();
					numKills++;
				}				
				PlayPrimaryAttackSound();	
				success = true;
				if (primaryAttackEffects.Length > 0) Instantiate(primaryAttackEffects[Random.Range(0, primaryAttackEffects.Length)], ray.point, transform.rotation);							
			} else if (turretHit != null && !alreadyHit.Contains(turretHit.gameObject)) {
				alreadyHit.Add(turretHit.gameObject);
				bool killed = turretHit.Damage(primaryAttackDamage);
				if (killed && !alreadyKilled.Contains(turretHit.gameObject)) {
					alreadyKilled.Add(turretHit.gameObject);
					GameServiceManager.Instance.RecordKill();
					numKills++;
				}	
				PlayPrimaryAttackSound();	
				success = true;
				if (primaryAttackEffects.Length > 0) Instantiate(primaryAttackEffects[Random.Range(0, primaryAttackEffects.Length)], ray.point, transform.rotation);										
			} else {			
				PlayPrimaryAttackSound();	
				success = true;
				Obstacle obstacle = ray.collider.gameObject.GetComponent<Obstacle>();
				if (obstacle != null) {
					// Any other collider still counts as a hit; an Obstacle on it takes damage and
					// impact, and hitting a TonTon unlocks an achievement.
					obstacle.Hit(primaryAttackDamage, impactStrength);
					if (obstacle is TonTon)
						GameServiceManager.Instance.UnlockAchievement(AchievementType.SMELLBAD);
				}
				if (primaryAttackEffects.Length > 0) Instantiate(primaryAttackEffects[Random.Range(0, primaryAttackEffects.Length)], ray.point, transform.rotation);							
			}	

			hits.Remove(ray);
		}

		if (canDeflectProjectiles) {
			// The deflect sphere, radius 0.8, sits half a unit ahead of and above the hero.
			Collider[] projectiles = Physics.OverlapSphere(transform.position + 0.5f * transform.forward.normalized + (0.5f * Vector3.up), 0.8f, projectileLayerMask);
			foreach (Collider c in projectiles) {
				EnemyProjectile projectile = c.gameObject.GetComponent<EnemyProjectile>();
				if (projectile != null) {
					projectile.Deflect();
					success = true;
				}
			}
		}
			
		
		if (!success)
			PlayPrimaryAttackMissSound();			
	}

	protected override void secondaryAttack(Vector3 shotOrigin, Vector3 direction) {
	}
}
