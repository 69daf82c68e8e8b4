/*
 * Spawns Flame objects on a random timer. Nothing happens until StartEmitting gives a nonzero
 * speed. After that, every 2.5 to 3.5 unpaused seconds it clones flameObject at its own position
 * and rotation and passes that speed on to the flame.
 */
using UnityEngine;

public class FlameEmitter : MonoBehaviour 
{
	public Object flameObject;
	private float speed;

	private float remainingCooldown;
	private float minCooldown = 2.5f;
	private float maxCooldown = 3.5f;

	public void StartEmitting(float speed)
	{
		this.speed = speed;
	}

	void Start()
	{
		remainingCooldown = Random.Range(minCooldown, maxCooldown);
	}

	void Update()
	{
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}

		if (speed == 0)
		{
			return;
		}

		remainingCooldown -= Time.deltaTime;
		if (remainingCooldown <= 0)
		{
			emitFlame();
			remainingCooldown = Random.Range(minCooldown, maxCooldown);
		}
	}

	void emitFlame()
	{
		GameObject flame = Instantiate(flameObject, transform.position, transform.rotation) as GameObject;
		Flame flameScript = flame.GetComponent<Flame>();
		flameScript.SetSpeed(speed);

		// The attached audio source is optional; without it flames spawn silently.
		if (audio != null)
			audio.Play();
	}
}
