/*
 * While enabled, registers itself with pickups entering its trigger and unregisters on exit;
 * pickups query an attraction speed that shrinks with distance.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{
	private bool enabled;

	private float minAttractSpeed = 1f;

	private float maxAttractSpeed = 10f;

	private void Start()
	{
		Disable();
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void Enable()
	{
		enabled = true;
		collider.enabled = true;
	}

	public void Disable()
	{
		enabled = false;
		collider.enabled = false;
	}

	private void OnTriggerEnter(Collider other)
	{
		Debug.Log("enter");
		if (!enabled)
		{
			return;
		}
		Pickup pickup = other.gameObject.GetComponent<Pickup>();
		if (pickup != null)
		{
			pickup.AddMagnet(this);
		}
	}

	/// <summary>
	/// Removal is not gated by the enabled flag.
	/// </summary>
	private void OnTriggerExit(Collider other)
	{
		Pickup pickup = other.gameObject.GetComponent<Pickup>();
		if (pickup != null)
		{
			pickup.RemoveMagnet(this);
		}
	}

	public float AttractSpeed(Vector3 pos)
	{
		float distance = (pos - transform.position).magnitude;
		if (distance > 6f)
		{
			return 0f;
		}
		// Distance maps to -1..0, so speed falls from 10 at the magnet to 1 at range 6; for
		// example, 3 gives 0.25*9+1=3.25.
		distance = distance / 6f - 1f;
		return (maxAttractSpeed - minAttractSpeed) * distance * distance + minAttractSpeed;
	}
}
