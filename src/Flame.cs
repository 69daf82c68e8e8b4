/*
 * A projectile that slides along x at the speed given by SetSpeed while the game is unpaused. Once
 * x leaves 0 to 9 it stops moving, halts its particles and is destroyed two seconds later; the
 * dying flag keeps that from running twice.
 */
using UnityEngine;

public class Flame : MonoBehaviour 
{
	public ParticleFix particles;
	private float speed;
	private bool dying = false;
	public void SetSpeed(float speed)
	{
		this.speed = speed;
	}

	void Update () 
	{
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}

		if (dying)
		{
			return;
		}

		transform.position += Vector3.right * speed * Time.deltaTime;
		if (transform.position.x < 0 || transform.position.x > 9)
		{
			dying = true;
			StopParticles();
			Destroy(gameObject, 2);
		}
	}

	public void StopParticles()
	{
		if (particles != null)
		{
			particles.Stop(true);
		}
	}
}
