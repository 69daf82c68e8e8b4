/*
 * Turns off this object's light shadows when lowQualityMode is 1.
 */
using UnityEngine;

public class ShadowDisabler : MonoBehaviour {
	void Start () {
		if (GameData.lowQualityMode == 1 && light != null)
			light.shadows = LightShadows.None;
	}
}
