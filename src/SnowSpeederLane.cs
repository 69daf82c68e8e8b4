using UnityEngine;
using System.Collections;

/// <summary>
/// Lane that sends a single reused speeder across, flashing landing lights one second before each
/// pass.
/// </summary>
public class SnowSpeederLane : Slice {
	
	
	public GameObject speederPrefab;
	public GameObject[] landingLights;
	public float	   minSpeederPeriod = 5;
	public float	   maxSpeederPeriod = 10;
	public float	   minSpeederSpeed = 10;
	public float	   maxSpeederSpeed = 12;
	
	private SnowSpeeder speeder;
	
	
	private bool	   speeding;
	private float	   nextSpeeder;
	private bool	   direction;
	private float	   speed;
	private bool       hasWarned;
	
	
	private Color	   lightOnColor = new Color(1, 1, 1, 0.7f);			// Color of the lights when light is on
	private Color	   lightOffColor = new Color(0.5f, 0.5f, 0.5f, 0.8f);	// Color of the lights when light is off
	
	
	//-----
	// Create
	
	public static Slice Create(int index, bool[] previousTraversability) {
		GameObject sliceObj = PrefabFactory.Instance.CreateSlice("snowSpeeder");
		SnowSpeederLane snowSpeederLane = sliceObj.GetComponent<SnowSpeederLane>();
		
		snowSpeederLane.index = index;
		snowSpeederLane.transform.position += Vector3.forward * index;
		
		snowSpeederLane.Color();
		snowSpeederLane.SetFullyTraversable();
		snowSpeederLane.ComputeTraversability();
		
		return snowSpeederLane;
	}
	
	
	//-----
	// Initialize the lane
	
	void Start () {
		// Spawn the speeder
		if(speederPrefab != null){
			GameObject speederObj = Instantiate(speederPrefab) as GameObject;
			AddOwnedObject(speederObj);
			speeder = speederObj.GetComponent<SnowSpeeder>();
			// Parked just past the left edge at lane centre (z = index + 0.5) until its first
			// pass.
			speeder.transform.position = new Vector3(-5, SurfaceHeight(), index + 0.5f);
			speeder.Deactivate();			
		}
		
		// Lights start off
		foreach(GameObject landingLight in landingLights){
			landingLight.renderer.enabled = false;
		}
		
		speeding = false;
		// The first wait uses 0 to max rather than min to max, so a lane can fire soon after it
		// appears.
		nextSpeeder = Time.time + Random.Range(0, maxSpeederPeriod);		// Initial speeder has a wider range
		direction = Random.Range(0, 2) == 0;
	}
	
	
	
	//-----
	// Update dynamic parts of the slice
	
	protected override void Update () {
		// Check for new speeders
		if(GameData.gameState != GameState.GAME_PLAY){
			// Out of play the schedule moves with frame time, so pausing does not let the next
			// speeder come due.
			nextSpeeder += Time.deltaTime;
			
			// Don't do anything if paused
			if(GameData.gameState == GameState.PAUSED){
				return;
			}		
		}
		
		// Movement
		if(speeding){
			// Move the speeder
			speeder.transform.position += Vector3.right * speed * (direction ? 1 : -1) * Time.deltaTime;
			
			// Off either end of the -5..15 run; the speeder is parked and the next pass is
			// rescheduled.
			if((speeder.transform.position.x < -6) || (speeder.transform.position.x > 15)){
				speeding = false;
				nextSpeeder = Time.time + Random.Range(minSpeederPeriod, maxSpeederPeriod);		// Others have less
				direction = Random.Range(0, 2) == 0;
				
				speeder.Deactivate();
				
				hasWarned = false;
			}
		}else{			
			// The warning starts one second before launch; with 10 sweeps of 0.05s per light it
			// outlasts that second only if there are more than two lights.
			if(Time.time >= nextSpeeder - 1 && !hasWarned){
				StartCoroutine(WarnLights(0));
				hasWarned = true;
			}else if(Time.time >= nextSpeeder){
				// Turn on speeder collider and particles
				speeder.Activate();
				
				// Start speeder animation
				if(Random.Range(0, 2) == 0){
					speeder.PlayLandingAnimation();
				}else{
					speeder.PlayTakeoffAnimation();
				}
				
				// Make a real speeder
				speed = Random.Range(minSpeederSpeed, maxSpeederSpeed);
				speeder.SetSpeed(speed);
				
				// Enters from the side it will travel away from, -5 going right and 15 going left.
				speeder.transform.position = new Vector3(direction ? -5 : 15, SurfaceHeight(), index + 0.5f);
				speeder.transform.forward = direction ? Vector3.right : Vector3.left;
				speeding = true;
			}
		}
		
		base.Update();
	}
	
	
	
	
	//--------
	// Wait, then flash lights
	
	IEnumerator WarnLights(float after){
		yield return new WaitForSeconds(after);
		
		// Ten sweeps of a single lit light moving against the direction of travel, each step 0.05
		// seconds.
		for(int i = 0; i < 10; i++){
			if(direction){
				for(int j = landingLights.Length - 1; j >= 0; j--){
					landingLights[j].renderer.enabled = true;
					
					// Turns off the light lit in the previous step so only one stays on.
					if(j + 1 <= landingLights.Length - 1){
						landingLights[j + 1].renderer.enabled = false;
					}
					
					// Wait for moving light
					yield return new WaitForSeconds(0.05f);				
				}
				
				// Turn off the last light
				landingLights[0].renderer.enabled = false;
			}else{
				for(int j = 0; j < landingLights.Length; j++){
					landingLights[j].renderer.enabled = true;
					
					if(j - 1 >= 0){
						landingLights[j - 1].renderer.enabled = false;
					}					
					
					// Wait for moving light
					yield return new WaitForSeconds(0.05f);			
				}
				
				// Turn off the last light
				landingLights[landingLights.Length - 1].renderer.enabled = false;				
			}
		}
		
		yield break;
	}
}
