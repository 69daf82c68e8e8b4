/*
 * Fires a ray through layers 9, 10 and 11 and damages each enemy it meets, nearest first. From
 * every enemy hit, it chains arcs to enemies nearby. hitEnemies is shared across the whole shot,
 * so each enemy is damaged at most once. Arc damage is delayed through WaitThenDamage coroutines,
 * each of which draws its own bolt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightningWeapon : Weapon
{
	public Object hitObject;
	
	public Color tracerStartColor;
	public Color tracerEndColor;
	public float tracerDuration;
	
	public float stoppingPower;
	
	public SoundType shootSoundType;
	
	public int maxArcs;
	
	public float maxArcLength;
	
	public float maxArcArea;

    public float arcDelay;
	
	protected override bool attack(Vector3 visualOrigin, Vector3 shotOrigin, Vector3 direction)
	{
        int kills = 0;

		if (ammo > 0)
		{
			SoundsManager.PlaySound(shootSoundType, 1);

            List<Enemy> hitEnemies = new List<Enemy>();
			
			// The tracer ends 3.5 units ahead when nothing is hit. Otherwise it ends at the point
			// where the last enemy was hit.
			Vector3 target = visualOrigin + direction * 3.5f;

            List<RaycastHit> hits = new List<RaycastHit>();

            int layerMask = (1 << 9);
			layerMask |= (1 << 10);
			layerMask |= (1 << 11);
            RaycastHit[] raycastHits = Physics.RaycastAll(shotOrigin, direction, range, layerMask);

            foreach (var hit in raycastHits)
            {
                hits.Add(hit);
            }

            bool hitsProcessed = false;

            while (hits.Count > 0 && !hitsProcessed)
            {
                // Each pass takes the nearest remaining hit and removes it, so hits are handled in
                // order of distance.
                RaycastHit closest = hits[0];
                foreach (var hit in hits)
                {
                    if (hit.distance < closest.distance)
                    {
                        closest = hit;
                    }
                }

                Enemy enemy = closest.collider.gameObject.GetComponent<Enemy>();
                if (enemy != null && !hitEnemies.Contains(enemy))
                {
                    hitEnemies.Add(enemy);

                    // Knockback runs along the shot direction, scaled by 500 × stoppingPower.
                    bool died = enemy.Damage(damage, closest.point, direction * 500 * stoppingPower, destructionEffect);

                    if (died)
                    {
                        kills++;
                    }

                    PlayFleshImpactSound();
				
				    target = closest.point;

                    // Chains from this impact point. Enemies already in hitEnemies are skipped by
                    // later arcs.
                    kills += ChainArcs(target, hitEnemies, layerMask);
                }

                hits.Remove(closest);
            }

            LightningEffect.Create(visualOrigin, target, Mathf.Max(tracerDuration, 0.05f), tracerStartColor, tracerEndColor);
        }

        // Ammo is decremented even when the shot was empty. The method returns true once it
        // reaches 0 or less: 1 becomes 0 and returns true, and 0 becomes -1 and also returns true.
        return --ammo <= 0;
    }

    /// <summary>
    /// Gathers colliders within maxArcArea of the first impact and visits them nearest-first,
    /// measuring from an origin that moves to each enemy struck. The set of colliders is fixed at
    /// the start, so the chain hops only among enemies inside that first sphere.
    /// </summary>
    private int ChainArcs(Vector3 origin, List<Enemy> hitEnemies, int layerMask)
    {
        int kills = 0;
        Collider[] colliders;
        List<Collider> cols = new List<Collider>();
        colliders = Physics.OverlapSphere(origin, maxArcArea, layerMask);
        foreach (var col in colliders)
        {
            cols.Add(col);
        }

        while (cols.Count > 0)
        {
            Collider closest = cols[0];
            foreach (var col in cols)
            {
                if ((col.transform.position - origin).sqrMagnitude < (closest.transform.position - origin).sqrMagnitude)
                {
                    closest = col;
                }
            }

            Enemy enemy = closest.gameObject.GetComponent<Enemy>();
            if (enemy != null && !hitEnemies.Contains(enemy))
            {
                // Damage is delayed, so the kill is predicted now from current health. The enemy's
                // health can change before the coroutine runs.
                bool died = enemy.Health() <= damage;

                if (died)
                {
                    kills++;
                }

                // The delay grows with the number of enemies already hit, so later hops land
                // later. With arcDelay 0.1 and two enemies already in the list, the wait is 0.2 s.
                // The arc aims 0.2 above the enemy's position.
                StartCoroutine (WaitThenDamage(origin, enemy.transform.position + Vector3.up * 0.2f, enemy, arcDelay * hitEnemies.Count));

                origin = closest.transform.position;
                hitEnemies.Add(enemy);
            }

            cols.Remove(closest);
        }
        
        return kills;
    }

    private IEnumerator WaitThenDamage(Vector3 origin, Vector3 position, Enemy enemy, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // Knockback points from the arc's origin towards the struck enemy.
        enemy.Damage(damage, position, (position - origin).normalized * 500 * stoppingPower, destructionEffect);
        PlayFleshImpactSound();

        LightningEffect.Create(origin, position, Mathf.Max(tracerDuration, 0.05f), tracerStartColor, tracerEndColor);
    }
}
