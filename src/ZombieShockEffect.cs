using UnityEngine;

/// <summary>Electric sparks and glow on a zombie part, gone after a moment.</summary>
public class ZombieShockEffect : MonoBehaviour
{
	public float duration = 0.5f;

	public static void Create(Transform t)
	{
		GameObject obj = PrefabFactory.Instance.CreateZombieShockEffect();
		obj.transform.position = t.position;   // not parented: the zombie it marks is removed this frame
		Destroy(obj, obj.GetComponent<ZombieShockEffect>().duration);
	}
}
