/*
 * Crushes whatever the walker's legs touch. It checks for an obstacle, an enemy, a herder and the
 * player in that order and handles only the first match.
 */
using UnityEngine;

public class WalkerLegs : MonoBehaviour
{
	void OnTriggerEnter (Collider other)
	{
		Obstacle obstacle = other.GetComponent<Obstacle> ();
		
		if (obstacle != null) {
			obstacle.Hit (100, ImpactStrength.All);
			return;
		}
		
		Enemy enemy = other.GetComponent<Enemy> ();
		
		if (enemy != null) {
			// Deals 100 damage with a strong downward push and no destruction effect.
			enemy.Damage (100, other.transform.position, Vector3.down * 50.0f, DestructionEffect.None, false);
			return;
		}
		
		Herder herder = other.GetComponent<Herder> ();
		
		if (herder != null) {
			herder.Hit (100, ImpactStrength.All);
			return;
		}
		
		MainPlayer player = other.GetComponent<MainPlayer> ();
		
		if (player != null) {
			player.Squash ();
		}
	}
}
