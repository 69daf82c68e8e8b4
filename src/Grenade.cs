using UnityEngine;

/// <summary>A thrown grenade: flies under gravity and explodes where it lands, hurting a player standing there.</summary>
public class Grenade : MonoBehaviour
{
	public float playerHitRadius = 0.75f;
	public int playerDamage = 1;
	private bool exploded;

	public static Grenade Create(Vector3 p, Quaternion r)
	{
		GameObject obj = PrefabFactory.Instance.CreateGrenade();
		obj.transform.position = p;
		obj.transform.rotation = r;
		return obj.GetComponent<Grenade>();
	}

	public void AddForce(Vector3 f, ForceMode m)
	{
		rigidbody.AddForce(f, m);
	}

	public void AddTorque(Vector3 t)
	{
		rigidbody.AddTorque(t);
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
		Vector3 p = transform.position;
		PrefabFactory.Instance.CreateExplosion().transform.position = p;
		MainPlayer player = MainPlayer.Instance;
		if (player != null && !player.IsDead())
		{
			Vector3 d = player.GroundPosition() - p;
			d.y = 0f;
			if (d.magnitude < playerHitRadius)
				player.Damage(playerDamage, false);
		}
		Destroy(gameObject);
	}
}
