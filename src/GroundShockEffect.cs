using UnityEngine;

/// <summary>A lightning strike on one cell: it hurts the player standing on that cell, and its flash is gone after a time.</summary>
public class GroundShockEffect : MonoBehaviour
{
	public int damage = 1;

	public static void Create(Vector3 p, float duration)
	{
		GameObject obj = PrefabFactory.Instance.CreateGroundShockEffect();
		obj.transform.position = p;
		Destroy(obj, duration);

		MainPlayer player = MainPlayer.Instance;
		if (player != null && !player.IsDead())
		{
			Vector3 g = player.GroundPosition();
			if (Mathf.Round(g.x) == Mathf.Round(p.x) && Mathf.Round(g.z) == Mathf.Round(p.z))
				player.Damage(obj.GetComponent<GroundShockEffect>().damage, false);
		}
	}
}
