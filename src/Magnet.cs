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
		base.collider.enabled = true;
	}

	public void Disable()
	{
		enabled = false;
		base.collider.enabled = false;
	}

	private void OnTriggerEnter(Collider other)
	{
		Debug.Log("enter");
		if (!enabled)
		{
			return;
		}
		Pickup component = other.gameObject.GetComponent<Pickup>();
		if (component != null)
		{
			component.AddMagnet(this);
		}
	}

	/// <summary>
	/// Exit is not gated on enabled, so pickups still drop this magnet after it is switched off.
	/// </summary>
	private void OnTriggerExit(Collider other)
	{
		Pickup component = other.gameObject.GetComponent<Pickup>();
		if (component != null)
		{
			component.RemoveMagnet(this);
		}
	}

	public float AttractSpeed(Vector3 pos)
	{
		float num = (pos - base.transform.position).magnitude;
		if (num > 6f)
		{
			return 0f;
		}
		// Maps distance 0..6 to -1..0; squaring gives a falloff from max speed at the centre to
		// min at the edge. At distance 3: 9 * 0.25 + 1 = 3.25.
		num = num / 6f - 1f;
		return (maxAttractSpeed - minAttractSpeed) * num * num + minAttractSpeed;
	}
}
