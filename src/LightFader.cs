using UnityEngine;

public class LightFader : MonoBehaviour
{
    public float ttl = 0;
    float rate = 0;
	// Use this for initialization
	void Start () {
        // The rate is chosen to reach zero after ttl seconds; for example, intensity 2 with ttl 4
        // gives -0.5 per second. With ttl 0 the rate stays 0 and there is no fade.
        if (light != null && light.intensity > 0f && ttl > 0f)
            rate = -light.intensity / ttl;
	}
	
	// Update is called once per frame
	void Update () {
        // Fading stops once intensity reaches zero or below.
        if (light != null && light.intensity > 0f)
            light.intensity += rate * Time.deltaTime;
	}
}
