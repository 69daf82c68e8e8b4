using UnityEngine;

public class LightOscillator : MonoBehaviour
{
    public float lowIntensity = 0;
    public float highIntensity = 1;
    public float speed = 1f;
    float magnitude;
    // Use this for initialization
	void Start () {
        magnitude = highIntensity - lowIntensity;
	}
	
	// Update is called once per frame
	void Update () {
        // Child lights are looked up every frame, so lights added later are included.
        var lights = GetComponentsInChildren<Light>();
        foreach (Light light in lights)
            light.intensity = (Mathf.Sin(Time.time * speed) * 0.5f + 0.5f) * magnitude + lowIntensity;
    }
}
