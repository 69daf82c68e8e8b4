/*
 * A one-shot blast: on spawn it plays the explosion sound and schedules its own removal, with its
 * light removed at half that time. It then damages each collider on damageLayerMask inside
 * damageRadius once.
 */
using UnityEngine;

public class Explosion : MonoBehaviour 
{
	public float duration;
	public WeaponType weaponType;
	public LayerMask damageLayerMask;
	public float damageRadius;
	public int damage;
	private int kills = 0;
	public void IncrementKills()
	{
	}

	/// <summary>
	/// Pushes away from the blast centre on the horizontal plane only, plus a fixed upward part of
	/// 250.
	/// </summary>
	public Vector3 Force(Vector3 pos)
	{
		Vector3 dir = pos - transform.position;
		dir.y = 0;
		return dir.normalized * Mathf.Min(200f) + Vector3.up * 250;
	}
	
	void Start () 
	{
		SoundsManager.PlaySound(SoundType.EXPLOSION);

		Destroy(gameObject, duration);
		Destroy(light, duration / 2);

		DoDamage();
	}

	private void DoDamage()
	{
		// Each collider is hit at most once. Obstacle is checked first, then Enemy, then Herder,
		// and the continue statements stop at the first match.
		Collider[] objects = Physics.OverlapSphere(transform.position, damageRadius, damageLayerMask);
		foreach (Collider col in objects)
		{
			Obstacle obstacle = col.GetComponent<Obstacle>();
			if (obstacle != null)
			{
				obstacle.Hit(damage, ImpactStrength.High);
				if (obstacle is TonTon)
				{
					GameServiceManager.Instance.UnlockAchievement(AchievementType.SMELLBAD);
				}
				continue;
			}

			Enemy enemy = col.GetComponent<Enemy>();
			if (enemy != null)
			{
				// The push is (10, r, r) scaled by 22: 220 along x, with y and z each between -44
				// and 44.
				enemy.Damage(damage, transform.position, new Vector3(10, Random.Range(-2f, 2f), Random.Range(-2f, 2f)) * 22, DestructionEffect.Explosion);
				continue;
			}

			Herder herder = col.GetComponent<Herder>();
			if (herder != null)
			{
				herder.Hit(damage, ImpactStrength.High);
				if (herder is TonTon)
				{
					GameServiceManager.Instance.UnlockAchievement(AchievementType.SMELLBAD);
				}
			}
		}
	}
}
