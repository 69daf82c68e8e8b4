/*
 * Plays doorAudio once at this object's position, if it is assigned.
 */
using UnityEngine;

public class ShipFront : Obstacle {

	public AudioClip doorAudio;
	
	public void PlayOpenDoor()
	{
		if (doorAudio != null)
			AudioSource.PlayClipAtPoint(doorAudio, transform.position);
	}
}
