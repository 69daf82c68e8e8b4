/*
 * Runs a pop-up turret that fires in repeating cycles, switching between straight and diagonal
 * each time. Start reads both clip lengths, shrinks firePeriod by the time one cycle spends
 * animating and waiting, and starts the first cycle after a random delay with a random
 * orientation. Each cycle in WaitThenPerform raises the top by playing the animation forward and
 * becomes damageable halfway up. It then fires from every emitter, plays the animation backwards
 * and stops being damageable halfway down. The cycle then schedules the next one through FireLoop.
 * Damage counts only while isVulnerable is set, and Explode destroys turretTop, which stops Fire
 * and any further cycles.
 */
using UnityEngine;
using System.Collections;

public class Turret : MonoBehaviour
{
	public string straightAnimation;
	public string diagonalAnimation;

	public int health = 4;
	public float firePeriod = 3.0f;
	public float waitBeforeFire = 0.5f;
	public float waitAfterFire = 0.5f;

	public Transform[] emitters;
	public GameObject turretTop;

	public GameObject explosionEffect;
	public GameObject projectile;

	public AudioClip upSound;
	public AudioClip downSound;
	public AudioClip fireSound;

	/// <summary>
	/// Set only between the middle of the raise animation and the middle of the lower animation of
	/// a cycle; Damage ignores every hit outside that window.
	/// </summary>
	bool isDead = false;
	bool isVulnerable = false;

	float straightAnimationLength;
	float diagonalAnimationLength;

	/// <summary>
	/// Returns true only for the hit that brings health to zero or below. After that isDead makes
	/// every call return false, so a caller can count the kill once. Example: with health 4, hits
	/// of 3 and 3 return false and then true.
	/// </summary>
	public bool Damage (int damage)
	{
		if (isDead || !isVulnerable) {
			return false;
		}

		health -= damage;

		if (health <= 0) {
			Explode ();
			return true;
		}

		return false;
	}

	void Explode ()
	{
		if (isDead) {
			return;
		}

		isDead = true;
		
		if (explosionEffect != null) {
			Instantiate (explosionEffect, transform.position, transform.rotation);
		}

		if (turretTop != null) {
			Destroy (turretTop);
		}
	}

	void FireLoop (float waitTime, bool diagonal)
	{
		StartCoroutine (WaitThenPerform (waitTime, diagonal));
	}

	IEnumerator WaitThenPerform (float waitTime, bool diagonal)
	{
		// Cycles go on while the turret is alive or its top still exists; Explode destroys the
		// top, so the loop ends once both are gone.
		if (!isDead || turretTop != null) {	
			yield return new WaitForSeconds (waitTime);

			if (GameData.gameState == GameState.GAME_PLAY) {
                string anim = diagonal ? diagonalAnimation : straightAnimation;
				AnimationState turretState = animation [anim];
				
				if (turretState != null) {
					turretState.speed = 1.0f;
					turretState.time = 0.0f;
					
					animation.Play (anim);
				}
				
				if (upSound != null && turretTop != null) {
					audio.PlayOneShot (upSound);
				}
				
				// Splits the clip in two so vulnerability changes at the animation's midpoint: a
				// 1.2 s clip gives 0.6 s before the turret becomes vulnerable and 0.6 s more, plus
				// waitBeforeFire, before it fires.
				float halfWait = (diagonal ? diagonalAnimationLength : straightAnimationLength) / 2.0f;
				yield return new WaitForSeconds (halfWait);
				
				isVulnerable = true;						
				
				yield return new WaitForSeconds (halfWait + waitBeforeFire);
				
				Fire (diagonal);
				
				yield return new WaitForSeconds (waitAfterFire);
				
				if (turretState != null) {
					// A negative speed that starts from the clip's end plays the raise animation
					// backwards, which lowers the top.
					turretState.speed = -1.0f;
					turretState.time = turretState.length;
					
					animation.Play (anim);
				}
				
				if (downSound != null && turretTop != null) {
					audio.PlayOneShot (downSound);
				}
				
				yield return new WaitForSeconds (halfWait);
				
				isVulnerable = false;

                yield return new WaitForSeconds (halfWait);
			}
			
			// Flips the orientation each cycle, and also schedules a cycle outside GAME_PLAY, so
			// the loop idles rather than stopping.
			FireLoop (firePeriod, !diagonal);	
		}
	}
	
	void Fire (bool diagonal)
	{
		if (isDead || turretTop == null || projectile == null || GameData.gameState != GameState.GAME_PLAY) {
			return;
		}		
		
		for (int emitIndex = 0; emitIndex < emitters.Length; ++emitIndex) {
			GameObject bullet = Instantiate (projectile) as GameObject;

			EnemyProjectile bulletProj = bullet.GetComponent<EnemyProjectile> ();
			
			bulletProj.Init (emitters [emitIndex].transform.position, emitters [emitIndex].transform.forward);
		}

		if (fireSound != null) {
			audio.PlayOneShot (fireSound);
		}
	}

	// Use this for initialization
	void Start ()
	{
		AnimationClip clip = animation.GetClip (straightAnimation);
		
		if (clip != null) {
			straightAnimationLength = clip.length;
		}
		
		clip = animation.GetClip (diagonalAnimation);
		
		if (clip != null) {
			diagonalAnimationLength = clip.length;
		}
		
		// Turns firePeriod into the idle gap between cycles, since a cycle already takes the clip
		// length plus both waits. Example: 3.0 − 1.2 (longer clip) − 0.5 − 0.5 = 0.8 s, clamped at
		// zero.
		firePeriod = Mathf.Max (0.0f, firePeriod - Mathf.Max (straightAnimationLength, diagonalAnimationLength) - waitBeforeFire - waitAfterFire);		
		
		FireLoop (Random.Range (0.0f, firePeriod), Random.Range (0, 2) == 0);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
