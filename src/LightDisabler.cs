using UnityEngine;

public class LightDisabler : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // In low quality mode the whole object is switched off, not just the light.
        if (GameData.lowQualityMode == 1)
            gameObject.SetActive(false);
	}
}
