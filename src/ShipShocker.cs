using UnityEngine;
using System.Collections;

/// <summary>
/// Links to two neighbouring shockers (left and back) and fires paired beams between matching top
/// and bottom transforms on a repeating timer.
/// </summary>
public class ShipShocker : Obstacle {
    public Transform tTransform;
    public Transform bTransform;
    public Collider lCollider;
    public Collider bCollider;

    public float		beamCoolDown;		// Cool down between beams
	public float		beamDuration;		// The length of time a beam stays on
	public AudioClip	beamAudio;			// Sound made when beams are turned on
	
	public GameObject	beamEffect;			// Beam effect fired


	
	private ShipShocker lSlave;
	private ShipShocker bSlave;
	/// <summary>
	/// Zero means no left slave was ever set, and the left beam never fires.
	/// </summary>
	private float	   lSlaveTime;			// When to fire the next left beam
	private float	   bSlaveTime;			// When to fire the next back beam
	private bool		hasStarted;

	
	//-----
	// Set the left slave
	public void SetLeftSlave(ShipShocker s){
		lSlave = s;
		// Randomized first fire time so neighbouring beams don't all fire together.
		lSlaveTime = Time.time + Random.Range(0.0f, beamDuration);
	}
	
	
	
	
	
	//-----
	// Set the back slave
	public void SetBackSlave(ShipShocker s){
		bSlave = s;
		bSlaveTime = Time.time + Random.Range(0.0f, beamCoolDown);
	}
	
	
	
	
	//-----
	// Disable colliders at start
	
	public void Start(){
		// Colliders only damage while a beam is on; firing enables them and a coroutine turns them
		// off again.
		lCollider.enabled = false;
		bCollider.enabled = false;		
	}
	
	
	
	
	
	//-----
	// Update this Shocker
	void Update () {
		// If slave assigned and hasn't fired, then fire
		if(lSlaveTime != 0 && lSlave != null){
            // Pushing the fire time forward by each frame's delta keeps the countdown frozen until
            // the player starts or while paused.
            if(!hasStarted && !MainPlayer.Instance.HasStartedPlaying()) {
                lSlaveTime += Time.deltaTime;
            } else {
                hasStarted = true;
                if(GameData.gameState == GameState.PAUSED) {
                    lSlaveTime += Time.deltaTime;
                } else if(Time.time >= lSlaveTime){
				// Instatiate beams at slave
				GameObject beamCast = Instantiate(beamEffect) as GameObject;
				Beam beamCastBeam = beamCast.GetComponent<Beam>();
				beamCastBeam.Init(tTransform.position, lSlave.tTransform.position, 0, null);
				
				beamCast = Instantiate(beamEffect) as GameObject;
				beamCastBeam = beamCast.GetComponent<Beam>();
				beamCastBeam.Init(bTransform.position, lSlave.bTransform.position, 0, null);	

				
				// SFX
				if(beamAudio != null){
					AudioSource.PlayClipAtPoint(beamAudio, transform.position);
				}				
				
				lCollider.enabled = true;
				StartCoroutine(WaitThenStopDamagingLeft(beamDuration));
				// The next fire comes after the beam has run its full duration plus the cool down,
				// e.g. 1 + 2 = 3 seconds from now.
				lSlaveTime = Time.time + beamDuration + beamCoolDown;				
                }
            }
		}
		
		// If slave assigned and hasn't fired, then fire
		if(bSlaveTime != 0 && bSlave != null){
            // Same freezing rule as the left beam, with its own timer.
            if(!hasStarted && !MainPlayer.Instance.HasStartedPlaying()) {
                bSlaveTime += Time.deltaTime;
            } else {
                hasStarted = true;
                if(GameData.gameState == GameState.PAUSED) {
                    bSlaveTime += Time.deltaTime;
                } else if(Time.time >= bSlaveTime){
				// Instatiate beams at slave
				GameObject beamCast = Instantiate(beamEffect) as GameObject;
				Beam beamCastBeam = beamCast.GetComponent<Beam>();
				beamCastBeam.Init(tTransform.position, bSlave.tTransform.position, 0, null);
				
				beamCast = Instantiate(beamEffect) as GameObject;
				beamCastBeam = beamCast.GetComponent<Beam>();
				beamCastBeam.Init(bTransform.position, bSlave.bTransform.position, 0, null);	
				
				
				// SFX
				if(beamAudio != null){
					AudioSource.PlayClipAtPoint(beamAudio, transform.position);
				}				
				
				bCollider.enabled = true;
				StartCoroutine(WaitThenStopDamagingBack(beamDuration));
				// Same schedule as the left beam: duration plus cool down from now.
				bSlaveTime = Time.time + beamDuration + beamCoolDown;				
                }
            }
		}
	}
	
	
	//-----
	// Wait then disable damage collider
	IEnumerator WaitThenStopDamagingLeft(float waitTime){
		yield return new WaitForSeconds(waitTime);
		lCollider.enabled = false;
	}	
	
	
	//-----
	// Wait then disable damage collider
	IEnumerator WaitThenStopDamagingBack(float waitTime){
		yield return new WaitForSeconds(waitTime);
		bCollider.enabled = false;
	}	
}
