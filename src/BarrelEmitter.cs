/*
 * Spawns rolling barrels at this object's position on a random timer, and hands each barrel this
 * emitter's speed.
 */
using UnityEngine;

public class BarrelEmitter : MonoBehaviour {
	public Object barrelObject;
	float speed;
	float remainingCooldown;
	float minCooldown = 3.0f;
	float maxCooldown = 6.0f;

	public void StartEmitting(float speed) {
		this.speed = speed;
		// The first wait is drawn from zero up to the maximum, so the first barrel can come sooner
		// than the normal 3 to 6 second gap.
		remainingCooldown = Random.Range (0.0f, maxCooldown);
	}
	// Use this for initialization
	void Start () {
		remainingCooldown = Random.Range (minCooldown, maxCooldown);
	}
	
	// Update is called once per frame
	void Update () {
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}
		// Speed stays zero until StartEmitting is called, so no barrels appear before then.
		if (speed == 0.0f) {
			return;
		}
		remainingCooldown -= Time.deltaTime;
		if (remainingCooldown <= 0) {
			emitBarrel ();
			remainingCooldown = Random.Range (minCooldown, maxCooldown);
		}
	}

	void  emitBarrel() {
		GameObject barrel = Instantiate (barrelObject, transform.position, transform.rotation) as GameObject;
		RollingBarrel barrelComponent = barrel.GetComponent<RollingBarrel> ();
		barrelComponent.SetSpeed (speed);
	}
}
