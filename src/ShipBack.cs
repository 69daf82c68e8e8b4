/*
 * Plays doorAudio or blastOffAudio once at this object's position, skipping any clip left
 * unassigned.
 */
using UnityEngine;

public class ShipBack : Obstacle {

	public AudioClip doorAudio;
	public AudioClip blastOffAudio;

	public void PlayCloseDoor()
	{
		if (doorAudio != null)
			AudioSource.PlayClipAtPoint(doorAudio, transform.position);
	}

	public void PlayBlastOff()
	{
		if (blastOffAudio != null)
			AudioSource.PlayClipAtPoint(blastOffAudio, transform.position);
	}
}
