/*
 * Carries out the beam hero's primary attack as a single ray cast along the shot direction. Hits
 * are taken nearest first, and each enemy, turret or obstacle is hit at most once. The walk stops
 * at the first target the beam can't pierce. The beam effect is then drawn from the attack
 * transform to where the walk stopped. The secondary attack does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeamHero: Hero {
	const int layerMask = 3584;
	public GameObject primaryAttackEffect;
	public GameObject secondaryAttackEffect;
	public Piercing primaryAttackPiercing;
	public Piercing secondaryAttackPiercing;

	protected override void primaryAttack(Vector3 shotOrigin, Vector3 direction)
	{
		Debug.Log ("primary");
		if (primaryAttackEffect != null) {
			GameObject beamObj = Instantiate (primaryAttackEffect, transform.position, transform.rotation) as GameObject;
			Beam beam = beamObj.GetComponent<Beam>();
			if (beam != null) {
				Vector3 impactOrigin = PrimaryAttackTransform().position;
				// This is how far impactOrigin lies along the ray from shotOrigin. It is
				// subtracted from ray hit distances so that the end point is measured from
				// impactOrigin. For example, a hit 10 along the ray with impactOrigin 2 along it
				// puts the end 8 beyond impactOrigin.
				float intersectDist = Vector3.Project(impactOrigin - shotOrigin, direction).magnitude;
				List<GameObject> destroyed = new List<GameObject>();
				int kills = 0;
				PlayPrimaryAttackSound();
				List<GameObject> hits = new List<GameObject>();

				Vector3 impactDirection = direction;
				// The beam runs the full range unless something below stops it.
				Vector3 end = impactOrigin + impactDirection * primaryAttackRange;
				RaycastHit[] allHits = Physics.RaycastAll(shotOrigin, impactDirection, primaryAttackRange, layerMask);
				List<RaycastHit> hitList = new List<RaycastHit>();
				foreach (RaycastHit hit in allHits) {
					hitList.Add(hit);
				}
				bool stopped = false;
				// Each pass picks the hit with the smallest distance, so targets are handled in
				// order from nearest to farthest.
				while (hitList.Count > 0 && !stopped) {
					RaycastHit hit = hitList[0];
					// find loweset
					foreach (RaycastHit testhit in hitList) {
						if (testhit.distance < hit.distance) {
							hit = testhit;
						}
					}
					Enemy enemy = hit.collider.gameObject.GetComponent<Enemy>();
					// The turret is looked for on the collider's parents first, then on the
					// collider's own object.
					Turret turret = hit.collider.gameObject.GetComponentInParent<Turret>();
					if (turret == null) {
						turret = hit.collider.GetComponent<Turret>();
					}
					// The hits list keeps a target with several colliders from taking damage more
					// than once in one shot.
					if (enemy != null && !hits.Contains(enemy.gameObject)) {
						hits.Add(enemy.gameObject);
						bool died = enemy.Damage(primaryAttackDamage, hit.point, impactDirection * 100 * primaryAttackForceMultiplier, primaryAttackDestructionEffect, true);
						if (died && !destroyed.Contains(enemy.gameObject)) {
							destroyed.Add(enemy.gameObject);
							GameServiceManager.Instance.RecordKill();
							++kills;
						}
					
						// With no piercing, the first enemy or turret stops the beam at its hit
						// point; other piercing values let the beam pass through.
						if (primaryAttackPiercing == Piercing.NONE) {
							end = impactOrigin + impactDirection * (hit.distance - intersectDist);
							stopped = true;
						}
					} else if (turret != null && !hits.Contains(turret.gameObject)) {
						hits.Add(turret.gameObject);
						bool died = turret.Damage(primaryAttackDamage);
						if (died && !destroyed.Contains(turret.gameObject)) {
							destroyed.Add(turret.gameObject);
							GameServiceManager.Instance.RecordKill();
							++kills;
						}
						
						if (primaryAttackPiercing == Piercing.NONE) {
							end = impactOrigin + impactDirection * (hit.distance - intersectDist);
							stopped = true;
						}
					} else {
						Obstacle obstacle = hit.collider.gameObject.GetComponent<Obstacle>();
						if (obstacle != null)
						{
							obstacle.Hit(primaryAttackDamage, impactStrength);
							if (obstacle is TonTon) GameServiceManager.Instance.UnlockAchievement(AchievementType.SMELLBAD);
							// Each obstacle decides for itself whether this piercing level passes
							// through it. Colliders with none of these components are skipped
							// without stopping the beam.
							if (!obstacle.CanPierce(primaryAttackPiercing)) {
								end = impactOrigin + impactDirection * (hit.distance - intersectDist);
								stopped = true;
							}
						}
					}

					// Removing the handled hit lets the next pass find the next nearest one.
					hitList.Remove(hit);
				}


		
				beam.Init(impactOrigin, end, 0, null);
			}
		}


	}
	
	protected override void secondaryAttack(Vector3 shotOrigin, Vector3 direction)
	{
	}
}
