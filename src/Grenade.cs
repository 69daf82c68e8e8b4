/*
 * Explodes a grenade on its first collision or when it reaches height 0, whichever comes first.
 * The exploded flag turns the second of these into a no-op.
 */
using UnityEngine;

/// <summary>A thrown grenade: flies under gravity and explodes where it lands, hurting a player standing there.</summary>
public class Grenade : MonoBehaviour
{
	public float playerHitRadius = 0.75f;
	public int playerDamage = 1;
	private bool exploded;

	public static Grenade Create(Vector3 position, Quaternion rotation)
	{
		GameObject obj = PrefabFactory.Instance.CreateGrenade();
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		return obj.GetComponent<Grenade>();
	}

	public void AddForce(Vector3 force, ForceMode mode)
	{
		rigidbody.AddForce(force, mode);
	}

	public void AddTorque(Vector3 torque)
	{
		rigidbody.AddTorque(torque);
	}

	void Update()
	{
		if (transform.position.y <= 0f)
			Explode();
	}

	void OnCollisionEnter()
	{
		Explode();
	}

	void Explode()
	{
		if (exploded)
			return;
		exploded = true;
		Vector3 position = transform.position;
		PrefabFactory.Instance.CreateExplosion().transform.position = position;
		MainPlayer player = MainPlayer.Instance;
		if (player != null && !player.IsDead())
		{
			Vector3 toPlayer = player.GroundPosition() - position;
			toPlayer.y = 0f;
			// Only the horizontal distance to the player's ground position counts. A player 0.5
			// across and 2 up is still within the 0.75 radius and is hit.
			if (toPlayer.magnitude < playerHitRadius)
				player.Damage(playerDamage, false);
		}
		Destroy(gameObject);
	}
}
