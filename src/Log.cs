using System;
using UnityEngine;

public class Log : Floater
{
	public Log()
	{
	}

	public static Log Create(Slice slice, float speed, int length, Floater nextFloater)
	{
		GameObject gameObject;
		// Length is clamped to 1..3 so a zero, negative or oversized request still maps to one of
		// the three log prefabs; the clamped value is also stored as the log's length.
		int num = Mathf.Max(Mathf.Min(length, 3), 1);
		switch (num)
		{
			case 1:
				gameObject = PrefabFactory.Instance.CreateLog(0);
				break;
			case 2:
				gameObject = PrefabFactory.Instance.CreateLog(1);
				break;
			default:
				gameObject = PrefabFactory.Instance.CreateLog(2);
				break;
		}
		GameObject gameObject2 = gameObject;
		Log component = gameObject2.GetComponent<Log>();
		component.nextFloater = nextFloater;
		component.speed = speed;
		component.length = num;
		component.downSpeed = 2f;
		component.upSpeed = 1f;
		// Random half-turn about the vertical axis so identical prefabs don't all face the same
		// way.
		component.transform.Rotate(0f, (float)(UnityEngine.Random.Range(0, 2) * 180), 0f);
		// Raise to the slice's surface and shift forward by the slice index, so each track row
		// sits one unit further along Z.
		component.transform.position += Vector3.up * slice.SurfaceHeight();
		component.transform.position += Vector3.forward * (float)slice.Index();
		component.SetFloatHeights(0.1f);
		return component;
	}

	public static Log CreatePlatform(Slice slice, float speed, Floater nextFloater)
	{
		GameObject gameObject = PrefabFactory.Instance.CreateFlyingLavaPlatform();
		Log component = gameObject.GetComponent<Log>();
		component.nextFloater = nextFloater;
		component.speed = speed;
		component.length = 1;
		// Lava platforms sink faster than logs (3 vs 2) and float higher (0.25 vs 0.1).
		component.downSpeed = 3f;
		component.upSpeed = 1f;
		component.transform.Rotate(0f, (float)(UnityEngine.Random.Range(0, 2) * 180), 0f);
		component.transform.position += Vector3.up * slice.SurfaceHeight();
		component.transform.position += Vector3.forward * (float)slice.Index();
		component.SetFloatHeights(0.25f);
		return component;
	}
}
