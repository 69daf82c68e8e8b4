using UnityEngine;


/// <summary>
/// Represents the storage pods that shake when hit.
/// </summary>
public class ShakeObstacle : Obstacle {
	public AudioClip shakeAudio;

	public override void Hit (int damage, ImpactStrength impactStrength)
	{
		// The shake animation plays even when the hit destroys the pod.
		animation.Play();
		base.Hit (damage, impactStrength);
		// Sound plays only for pods still standing and within x of -1 to 10.5.
		if (transform.position.x >= -1 && transform.position.x < 10.5f && health > 0 && shakeAudio != null)
			AudioSource.PlayClipAtPoint(shakeAudio, transform.position);
	}
}
