/*
 * Runs a coil that keeps striking random grid cells near its emitter. Create sets range, periods
 * and arc count after spawning the prefab, and Unity's Start then launches one looping coroutine
 * per concurrent arc. Each loop waits, shows a glow at the target, and plays the spark systems in
 * order. It then draws lightning and a ground shock unless paused, and starts itself again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeslaCoil : MonoBehaviour
{
	private float range;
	private float minPeriod;
	private float maxPeriod;
	private int concurrentArcs;

	public Transform emitter;

	public Color startColor;
	public Color endColor;

	public ParticleSystem[] sparks;

	private const float glowTime = 1.0f;
	private const float sparkEffectTime = 0.1f;
	private const float shockTime = 0.4f;
	private const float arcTime = 0.2f;


	public static TeslaCoil Create(float range, float minPeriod, float maxPeriod, int concurrentArcs)
	{
		GameObject obj = PrefabFactory.Instance.CreateTeslaCoil();
		TeslaCoil coil = obj.GetComponent<TeslaCoil>();
		coil.range = range;
		coil.minPeriod = minPeriod;
		coil.maxPeriod = maxPeriod;
		coil.concurrentArcs = concurrentArcs;

		return coil;
	}

	bool keepArcing = true;

	private void Start()
	{
		StartArcing();
	}

	private void StartArcing()
	{
		for(int i = 0; i < concurrentArcs; i++)
		{
			StartCoroutine(ArcLoop(true));
		}
	}

	private IEnumerator ArcLoop(bool first)
	{
		if(this != null)
		{
			Vector3 space = new Vector3(Mathf.Round(emitter.position.x + Random.Range(-range, range)), transform.position.y, Mathf.Round(emitter.position.z + Random.Range(-range, range)));

			// Targets within one unit of the coil are skipped and the loop restarts at once.
			if((space - transform.position).magnitude > 1)
			{
				// The first delay can be 0, which spreads the concurrent loops apart; later delays
				// use minPeriod.
				float delay = Random.Range(first ? 0 : minPeriod, maxPeriod);
				yield return new WaitForSeconds(delay);
				if(GameData.gameState != GameState.PAUSED)
				{
					GlowEffect.Create(space, glowTime);

					// With 4 sparks, the first fires at 0.9 s and the rest follow 0.025 s apart,
					// the last at 0.975 s, just before the glow ends.
					float sparkTime = sparks.Length == 0 ? 0 : sparkEffectTime / sparks.Length;
					for(int i = 0; i < sparks.Length; i++)
					{
						if(i == 0)
						{
							yield return new WaitForSeconds(glowTime - sparkEffectTime);
						}
						else
						{
							yield return new WaitForSeconds(sparkTime);
						}
						
						sparks[i].Play();
					}

					if(GameData.gameState != GameState.PAUSED)
					{
						LightningEffect.Create(emitter.position, space, arcTime, startColor, endColor);
						GroundShockEffect.Create(space, shockTime);
					}
				}
			}
			StartCoroutine(ArcLoop(false));
		}
	}
}
