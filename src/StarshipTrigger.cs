using UnityEngine;
using System.Collections;


public class StarshipTrigger : MonoBehaviour {
    const float sliceDropDelay = 1.5f;  // Time after fade before slices disappear
    const float colorDelay = 1.0f;      // How long to wait for the color fade
    const float fogDelay1 = 0.2f;         // First time to wait for fog change
    const float fogDelay2 = 1.0f;       // Second time to wait for fog change

    const float shipOpenDelay = 3.0f;   // Time to wait until the ship's doors open up

    public static GameObject shipExit;      // Ship exit object for landing at end of map

	public Slice		entranceSlice;			// Slice near star ship that will be cleared
	public GameObject	ship;					// Ship that should do takeoff animation
	public ShipEventType eventType;				// Type of event this is
	public AudioClip	landingSound;			// The ships landing!


	/// <summary>
	/// A second entry to the trigger won't restart the sequence.
	/// </summary>
	bool didDoEffect;	// Make sure we don't do effect multiple times

	
	void OnTriggerEnter(){
		switch(eventType){
        case ShipEventType.Takeoff:
            StartCoroutine(DoTakeoffEffect());
            break;
        case ShipEventType.Landing:
            StartCoroutine(DoLandingEffect());
            break;
		}
	}
	
	
    IEnumerator DoTakeoffEffect() {
        if(!didDoEffect) {
            didDoEffect = true;
            // Unparented so dropping the slices doesn't take this trigger with them.
            transform.parent = null;
            Destroy(gameObject, 11.7f);

            // Cause the ship to do its bit
            if(ship != null) {
                ship.animation.Play();
            }

            // Remove all of the slices before the ship
            if(entranceSlice != null) {
                entranceSlice.DisallowBacktracking();       // Don't allow players back towards star ship

                // Drop all of the slices
                MapGenerator.Instance.DropSlicesBefore(entranceSlice, true);
                GameCamera.DoTakeoffEffect(sliceDropDelay);
                yield return new WaitForSeconds(sliceDropDelay);
                MapGenerator.Instance.DropSlicesBefore(entranceSlice, false);

                // Camera effect
                CameraFollow.SetFogEmission(1000.0f);
                CameraFollow.PlayStars();
                yield return new WaitForSeconds(colorDelay);
                GameCamera.SetBackgroundColor(Color.black);
                CameraFollow.SetFogEmission(6000.0f);
                yield return new WaitForSeconds(fogDelay1);
                CameraFollow.SetFogEmission(200.0f);
                yield return new WaitForSeconds(colorDelay);
                CameraFollow.SetFogEmission(0);
            }
        }
    }

	
	IEnumerator DoLandingEffect() {
        if(!didDoEffect) {
            if(landingSound != null) {
                AudioSource.PlayClipAtPoint(landingSound, transform.position);
            }

            didDoEffect = true;
            transform.parent = null;
            Destroy(gameObject, 11.7f);		// Do not change! Is exact wait time the rocket takes to land

            // Raise all of the slices
            MapGenerator.Instance.RaiseSlicesAfter(entranceSlice);
            GameCamera.DoLandingEffect(4.0f);

            // Camera effect
	    	CameraFollow.SetFogEmission(200.0f);
            yield return new WaitForSeconds(colorDelay);
            // The background goes back to the entrance slice colour once the fog peaks.
            GameCamera.SetBackgroundColor(entranceSlice.backgroundColor);
			CameraFollow.StopStars();
            CameraFollow.SetFogEmission(6000.0f);
            yield return new WaitForSeconds(fogDelay1);
            CameraFollow.SetFogEmission(1000.0f);
            yield return new WaitForSeconds(fogDelay1);
            CameraFollow.SetFogEmission(0f);

            // Wait for the ship to open up, then play its exit animation
            yield return new WaitForSeconds(shipOpenDelay);
            // Exiting the spaceship is only enabled if the exit has an animation to play, once its
            // clip has finished.
            if(shipExit != null && shipExit.animation != null) {
                shipExit.animation.Play();
                yield return new WaitForSeconds(shipExit.animation.clip.length);
                Starship.SetCanExitSpaceship();
            }
        }
    }
}
