/*
 * Turns a hierarchy of rigid bodies into loose physics debris that removes itself after a while.
 * Awake either freezes every child body and collider through Sleep, or starts the effect at once.
 * StartGibbing detaches the object from its parent while keeping its world scale, re-enables
 * physics through WakeUp, and sets the gibbing flag. AddForce, AddTorque and ZeroGravity do
 * nothing until that flag is set. Collisions play the attached audio, with at most one sound per
 * half second.
 */
using UnityEngine;

public class Gibs : MonoBehaviour {
	private const float minTimeBetweenSounds = 0.5f;
	public bool startAsleep = false;
	private bool gibbing = false;
	private float timeOfLastSound;
	public float ttl = 3.0f;
	
	protected virtual void Awake() {
		if(startAsleep) {
			Sleep();
		}
		else {
			StartGibbing();
		}
	}
	
	public bool IsGibbing() {
		return gibbing;
	}
	
	public void StartGibbing() {
		if(gibbing) {
			return;
		}
		// World scale is read before detaching; reassigning it as local scale keeps the debris the
		// same size, e.g. a parent scale of 2 over a local 1 gives a local scale of 2 afterwards.
		Vector3 scale = transform.lossyScale;
		transform.parent = null;
		transform.localScale = scale;
		WakeUp();
		gibbing = true;
		// A ttl of zero or less skips the timed destroy, so the debris stays in the scene.
		if(ttl > 0.0f) {
			Destroy(gameObject, ttl);
		}
	}
	
	public void Sleep() {
		Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in rigidbodies) {
			body.isKinematic = true;
			body.detectCollisions = false;
			body.Sleep();
		}
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
		foreach(Collider col in colliders) {
			col.enabled = false;
		}
	}
	
	public void WakeUp() {
		Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in rigidbodies) {
			body.WakeUp();
			body.detectCollisions = true;
			body.isKinematic = false;
		}
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
		foreach(Collider col in colliders) {
			col.enabled = true;
		}
		ParticleFix[] particles = gameObject.GetComponentsInChildren<ParticleFix>();
		foreach(ParticleFix particle in particles) {
			particle.Play(true);
		}
	}
	
	public void AddForce(Vector3 force, ForceMode forceMode = ForceMode.Force) {
		// Calls made before StartGibbing are dropped rather than queued.
		if(!gibbing) {
			return;
		}
		float magnitude = force.magnitude;
		Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in rigidbodies) {
			// Each body draws its own upward boost between zero and the force magnitude, so pieces
			// scatter to different heights; a force of (10,0,0) gives each body an up component
			// somewhere in [0,10].
			body.AddForce(force + (Vector3.up * Random.Range(0.0f, magnitude)), forceMode);
		}
	}
	
	public void AddTorque(Vector3 torque) {
		if(!gibbing) {
			return;
		}
		Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in rigidbodies) {
			body.AddTorque(torque);
		}
	}
	
	public void ZeroGravity() {
		if(!gibbing) {
			return;
		}
		Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in rigidbodies) {
			body.useGravity = false;
		}
	}
	
	void OnCollisionEnter() {
		if(audio != null) {
			// A collision less than half a second after the last played sound is silent and does
			// not reset the timer.
			if(Time.time - timeOfLastSound < minTimeBetweenSounds) {
				return;
			}
			audio.Play();
			timeOfLastSound = Time.time;
		}
	}
}
