using UnityEngine;

/// <summary>
/// Streamers are just fancy TrailRenderers
/// </summary>
public class Streamer : Gibs {
	
	
	//-----
	// Initialize the streamer
	
	void Start () {
		MainPlayer mainPlayer = MainPlayer.Instance;
		
		// Streamers follow main player
		if(mainPlayer != null){
			// Parented to the player so trails follow its movement.
			transform.parent = mainPlayer.transform;
		}
		
		// Randomly select a color for each trail
		TrailRenderer[] trailRenderers = GetComponentsInChildren<TrailRenderer>();
		foreach(TrailRenderer trailRenderer in trailRenderers){
			// Each trail is yellow or red, 50/50.
			trailRenderer.material.color = Random.Range(0, 2) == 0 ? Color.yellow : Color.red;
		}
	}
	
}
