/*
 * Toggles a light with a two-state timer. It stays off for a random minCooldown to maxCooldown
 * seconds, then on for flickerDuration, then off again with a fresh random wait. Pausing freezes
 * both countdowns.
 */
using UnityEngine;

public class Flicker : MonoBehaviour 
{
	public Light flickerLight;

	public float minCooldown;
	public float maxCooldown;
	public float flickerDuration;

	private float remainingCooldown;
	private float remainingFlicker;
	private bool flickering;

	void Start()
	{
		flickerLight.enabled = false;
		flickering = false;
		remainingCooldown = Random.Range(minCooldown, maxCooldown);
	}

	void Update()
	{
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}

		if (!flickering)
		{
			remainingCooldown -= Time.deltaTime;
			if (remainingCooldown <= 0)
			{
				flickerLight.enabled = true;
				flickering = true;
				remainingFlicker = flickerDuration;
			}
		}
		else
		{
			// When one state's timer runs out, it sets up the other state's timer before
			// switching.
			remainingFlicker -= Time.deltaTime;
			if (remainingFlicker <= 0)
			{
				flickerLight.enabled = false;
				flickering = false;
				remainingCooldown = Random.Range(minCooldown, maxCooldown);
			}
		}
	}
}
