/*
 * Spawns floating logs and lava platforms from prefabs, links each to the next floater, sets its
 * speed, length and sink and rise speeds, then places it at the slice's surface height and forward
 * by the slice index.
 */
using UnityEngine;

public class Log : Floater
{
	public static Log Create(Slice slice, float speed, int length, Floater nextFloater)
	{
		GameObject instance;
		// Length is clamped to 1..3 and selects prefab index length minus one; for example, 5
		// becomes 3 and 0 becomes 1.
		int clampedLength = Mathf.Max(Mathf.Min(length, 3), 1);
		switch (clampedLength)
		{
			case 1:
				instance = PrefabFactory.Instance.CreateLog(0);
				break;
			case 2:
				instance = PrefabFactory.Instance.CreateLog(1);
				break;
			default:
				instance = PrefabFactory.Instance.CreateLog(2);
				break;
		}
		Log log = instance.GetComponent<Log>();
		log.nextFloater = nextFloater;
		log.speed = speed;
		log.length = clampedLength;
		log.downSpeed = 2f;
		log.upSpeed = 1f;
		// Random.Range(0, 2) yields 0 or 1, so the floater faces either 0 or 180 degrees.
		log.transform.Rotate(0f, Random.Range(0, 2) * 180, 0f);
		log.transform.position += Vector3.up * slice.SurfaceHeight();
		log.transform.position += Vector3.forward * slice.Index();
		log.SetFloatHeights(0.1f);
		return log;
	}

	public static Log CreatePlatform(Slice slice, float speed, Floater nextFloater)
	{
		GameObject instance = PrefabFactory.Instance.CreateFlyingLavaPlatform();
		Log log = instance.GetComponent<Log>();
		log.nextFloater = nextFloater;
		log.speed = speed;
		log.length = 1;
		log.downSpeed = 3f;
		log.upSpeed = 1f;
		log.transform.Rotate(0f, Random.Range(0, 2) * 180, 0f);
		log.transform.position += Vector3.up * slice.SurfaceHeight();
		log.transform.position += Vector3.forward * slice.Index();
		log.SetFloatHeights(0.25f);
		return log;
	}
}
