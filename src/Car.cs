/*
 * Drives a car obstacle along positive x, honks at random intervals, and removes the car once it
 * leaves the x range from -5 to 15. Touching an Explosion trigger sets off a delayed explosion.
 * That explosion spawns a blast object and four tire gibs pushed along the car's travel, then
 * destroys the car. Burning is handed to an optional Burner on the same object.
 */
using UnityEngine;
using System.Collections;

public class Car : Obstacle {
	const float minHonkPeriod = 5.0f;
	const float maxHonkPeriod = 20.0f;
	public AudioClip[] honkSounds;
	float nextHonkTime;
	public Object explosionObject;
	public Object tireGib;
	public float speed;
	bool exploding;

	void OnTriggerEnter( Collider other ) {
		Explosion explosion = other.gameObject.GetComponent<Explosion>();
		if (explosion != null) {
			Explode ();
		}
	}

	public float Speed() {
		return speed;
	}

	public void Explode() {
		// The blast happens 0.1 s after the first call, so chained cars go off in sequence instead
		// of all in the same frame. Later calls add no second blast.
		if (exploding) {
			return;
		}
		exploding = true;
		StartCoroutine("DelayAndExplode", 0.1f);
	}

	IEnumerator DelayAndExplode(float time) {
		yield return new WaitForSeconds(time);
		explode ();
	}

	void explode() {
		if (explosionObject != null) {
			Object.Instantiate(explosionObject, transform.position, transform.rotation);
		}
		if (tireGib != null) {
			for (int i = 0; i < 4; ++i) {
				GameObject tire = Instantiate(tireGib, transform.position, transform.rotation) as GameObject;
				Gibs tireGibs = tire.GetComponent<Gibs>();
				// The push uses speed times 50, the same value Force returns, so the tires fly on
				// in the car's direction.
				tireGibs. AddForce(Vector3.right * speed * 50, ForceMode.Force);
			}
		}
		Object.Destroy(gameObject);
	}

	public void Burn() {
		Burner burner = gameObject.GetComponent<Burner> ();
		if (burner != null) {
			burner.Ignite ();
		}
	}

	public bool IsBurning() {
		Burner burner = gameObject.GetComponent<Burner> ();
		if (burner != null) {
			return burner.IsBurning();
		}
		return false;
	}

	public Vector3 Force() {
		return  Vector3.right * speed * 50;
	}

	
	// Use this for initialization
	protected virtual void Start () {
		// The first honk comes 5 to 20 seconds after the car starts.
		nextHonkTime = Time.time + Random.Range(minHonkPeriod, maxHonkPeriod);
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		if (GameData.gameState == GameState.PAUSED) {
			return;
		}
		// The car honks only when it has an audio source and at least one clip, picking a random
		// clip each time.
		if (audio != null && honkSounds.Length > 0 && Time.time > nextHonkTime) {
			audio.PlayOneShot(honkSounds[Random.Range(0, honkSounds.Length)]);
			nextHonkTime = Time.time + Random.Range(minHonkPeriod, maxHonkPeriod);
		}
		transform.position += Vector3.right * speed * Time.deltaTime;
		// Cars that drive past either edge of the play area are destroyed so they don't pile up.
		if (transform.position.x > 15 || transform.position.x < -5) {
			Object.Destroy(gameObject);
		}
	}
}
