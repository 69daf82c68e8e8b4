using UnityEngine;


///
/// Implement the order that lights will flash in a way that
/// doesn't require a live chain. Is less messy than using a live chain
///
public class SpacePortMarker : MonoBehaviour {
    /// <summary>
    /// Markers cycle through switch values 0 to 4.
    /// </summary>
    const int   maxSwitch       = 5;        // Maximum switch number
    const float switchDuration  = 0.5f;     // Time lights stay on before switching to next

    /// <summary>
    /// Shared by all markers, so every light follows one clock.
    /// </summary>
    static int   curSwitch   = 0;
    static float nextSwitch  = 0;


    /// <summary>
    /// The first marker to update becomes master and alone advances the shared clock; if it is
    /// destroyed another takes over on the next update.
    /// </summary>
    static SpacePortMarker master = null;   // Lights will not switch without a master marker

	public GameObject		bulbOn;				// Light bulb on
	
    int   mySwitch;               // My switch ordering: 0, 1, 2, 3, 4
	int   lastSwitch = -1;           // Used to determine when to toggle mySwitch value
	
	
	// Initialize
	
	void Start () {
        // Switch value from world z, so neighbouring markers light in sequence; the +100 keeps z
        // above -100 from going negative under %.
        mySwitch = ((int)Mathf.Round(transform.position.z + 100) % maxSwitch);
		bulbOn.SetActive(false);
	}
	
	
	// Update -- switch the lights
	void Update () {
        // Assign a new master if we don't have one and we exist
        if(master == null) {
            master = this;
        }

        // Only the master will change curSwitch
        if((master == this) && (Time.time >= nextSwitch)) {
            curSwitch = (curSwitch + 1) % maxSwitch;
            nextSwitch = Time.time + switchDuration;
        }

		// Only if the switch state has been toggled
		if(lastSwitch != curSwitch){
			if(mySwitch == curSwitch){
				bulbOn.SetActive(true);
				
				// Child objects get this marker's layer so the lit bulb renders with the marker.
				foreach(Transform child in bulbOn.transform){
					child.gameObject.layer = gameObject.layer;
				}
				bulbOn.layer = gameObject.layer;
			}else{
				bulbOn.SetActive(false);
			}
			
			lastSwitch = curSwitch;
		}
	}
}
