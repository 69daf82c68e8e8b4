using UnityEngine;


/// <summary>
/// Visual and audio part of a speeder; the lane owns movement and only calls in here.
/// </summary>
public class SnowSpeeder : MonoBehaviour {
    private const float volumeSpeed = 1f;   // Volume de/increase per second


    public GameObject	speeder;		// rotor bike
	public string		takeoffAnim	= string.Empty;		// Name of startup animation clip
	public AudioClip	takeoffSound;				// The sound when speeder takes off
	public string		landingAnim	= string.Empty;		// Name of landing animation clip
	public AudioClip	landingSound;				// Sound when speeder slows down
	
	private float		volumeTarget;				// What to target for the current volume				

	private float		speed;						// How fast this speeder moves
	
	
	
	
	//-----
	// Initialize
	
	void Start () {
		// Starts silent; Update fades volume toward volumeTarget.
		speeder.audio.volume = 0;
	}
	
	
	
	//-----
	// Set the speed of the speeder
	
	public void SetSpeed(float spd){
		speed = spd;
	}	
	
	
	
	//-----
	// Force of the speeder
	
	public Vector3 Force(){
		// Scaled by 10, so a speed of 12 gives a force of magnitude 120 along the facing
		// direction.
		return transform.forward.normalized * speed * 10;
	}	
	
	
	
	
	//-----
	// Turn on the speeder
	
	public void Activate(){
		// Turn on collider and particles
		speeder.collider.enabled = true;
		
		// Increase sound
		volumeTarget = 1;
		
		// Play particles
		ParticleFix[] particles = speeder.GetComponentsInChildren<ParticleFix>();
		foreach(ParticleFix particle in particles){
			particle.Play(true);
		}
	}
	
	
	
	
	
	//-----
	// Turn off the speeder
	
	public void Deactivate(){
		// Turn off collider and particles
		speeder.collider.enabled = false;
		
		// Decrease sound
		volumeTarget = 0;
		
		// Stop particles
		ParticleFix[] particles = speeder.GetComponentsInChildren<ParticleFix>();
		foreach(ParticleFix particle in particles){
			particle.Stop(true);
		}
	}
	
	
	
	
	
	//-----
	// Choose landing sound
	
	public void SelectLandingSound(){
		// Choose landing sound if we have one
		if(landingSound == null){
			return;
		}
		
		// Stopping first makes the new clip start from its beginning even if one was playing.
		speeder.audio.Stop();
		speeder.audio.clip = landingSound;
		speeder.audio.Play();
	}
	
	
	
	
	//-----
	// Choose takeoff sound
	
	public void SelectTakeoffSound(){
		if(takeoffSound == null){
			return;
		}		
		
		speeder.audio.Stop ();
		speeder.audio.clip = takeoffSound;
		speeder.audio.Play ();		
	}
	
	
	
	
	
	//-----
	// Play a takeoff animation
	
	public void PlayTakeoffAnimation(){
		// Don't do anything if no animation has been specified
		if(takeoffAnim == string.Empty){
			return;
		}
		
		animation.Play(takeoffAnim);   
		
		// Take off sound
		SelectTakeoffSound();	
	}
	
	
	
	
	//-----
	// Play a landing animation
	
	public void PlayLandingAnimation(){
		// Don't do anything if no animation has been specified
		if(landingAnim == string.Empty){
			return;
		}
		
		animation.Play(landingAnim);  

		// Landing sound
		SelectLandingSound();
	}
	
	void Update () {
		// With volumeSpeed 1, a full fade from 0 to 1 takes one second.
		speeder.audio.volume = Mathf.MoveTowards(speeder.audio.volume, volumeTarget, Time.deltaTime * volumeSpeed);
	}
	
	
}
