using UnityEngine;

/// <summary>A light that brightens on a cell for a while and is then gone.</summary>
public class GlowEffect : MonoBehaviour
{
	public float maxIntensity = 3f;
	private float duration;
	private float age;

	public static void Create(Vector3 p, float t)
	{
		GameObject obj = PrefabFactory.Instance.CreateGlowEffect();
		obj.transform.position = p;
		GlowEffect glow = obj.GetComponent<GlowEffect>();
		glow.duration = t;
		glow.light.intensity = 0f;
		Destroy(obj, t);
	}

	void Update()
	{
		age += Time.deltaTime;
		light.intensity = maxIntensity * Mathf.Min(1f, age / duration);
	}
}
