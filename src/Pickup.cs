using UnityEngine;
using System.Collections.Generic;

/// <summary>A weapon lying on a lane; while one of its magnets is on, it flies toward that magnet.</summary>
public class Pickup : MonoBehaviour
{
	public Weapon weapon;
	private List<Magnet> magnets = new List<Magnet>();

	// Weapon indices of PrefabFactory.CreatePickup: 0 pistol, 1 shotgun, 2 lightning gun, 3 RPG.
	public static Pickup CreateWeapon() { return Create(Random.Range(1, 4)); }
	public static Pickup CreateRandom() { return Create(Random.Range(0, 4)); }
	public static Pickup CreatePistol() { return Create(0); }
	public static Pickup CreateRPG() { return Create(3); }

	static Pickup Create(int weapon)
	{
		return PrefabFactory.Instance.CreatePickup(weapon).GetComponent<Pickup>();
	}

	public void AddMagnet(Magnet m)
	{
		if (!magnets.Contains(m))
			magnets.Add(m);
	}

	public void RemoveMagnet(Magnet m)
	{
		magnets.Remove(m);
	}

	void Update()
	{
		if (GameData.gameState == GameState.PAUSED)
			return;
		magnets.RemoveAll(m => m == null);
		foreach (Magnet m in magnets)
		{
			if (m.IsEnabled())
			{
				transform.position = Vector3.MoveTowards(transform.position, m.transform.position, m.AttractSpeed(transform.position) * Time.deltaTime);
				return;
			}
		}
	}
}
