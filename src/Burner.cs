/*
 * Turns on a fire effect: Ignite plays every listed particle system, switches on every listed
 * light, and marks the burner as burning.
 */
using UnityEngine;

public class Burner : MonoBehaviour {

	public ParticleFix[] particles;
	public Light[] lights;
	bool isBurning;

	public void Ignite () {
	
		foreach(ParticleFix p in particles) {
			p.Play(true);
		}
		foreach(Light l in lights) {
			l.enabled = true;
		}
		isBurning = true;
	}

	public bool IsBurning() {
		return isBurning;
	}
}
