using UnityEngine;

/// <summary>
/// Spawns stars at random positions 20 units ahead while turned on; each star is its own object.
/// </summary>
public class Starfield : MonoBehaviour {
    const float minStarPeriod   = 0.0f;     // Minimum time between stars
    const float maxStarPeriod   = 0.1f;     // Maximum time between stars
    const float width           = 10.0f;    // Width of starfield
    const float height          = 8.0f;     // Height of starfield

    public GameObject backgroundStarPrefab;
    public GameObject foregroundStarPrefab;
    public GameObject planetPrefab;

    float nextStarTime;
    bool makeStars;

    public void Play() {
        makeStars = true;
    }

    public void Stop() {
		Debug.Log("stop");
        makeStars = false;
    }

    //-----
    // Initialize the starfield
    void Start() {
        nextStarTime = Time.time + Random.Range(minStarPeriod, maxStarPeriod);
    }

    //-----
    // Update the starfield
    void Update() {
        // The timer keeps running while stopped, and MakeStar then skips, so stars resume right
        // away on Play.
        if(Time.time >= nextStarTime) {
            MakeStar();
            nextStarTime = Time.time + Random.Range(minStarPeriod, maxStarPeriod);
        }
    }

    //-----
    // Make a star in the starfield
    void MakeStar() {
        if(!makeStars) {
            return;
        }

        bool foreground = Random.Range(0, 4) == 0;  // 25% chance
        GameObject prefab = foreground ? foregroundStarPrefab : backgroundStarPrefab;
        // Spread over a 20 by 16 area centred on the starfield.
        Instantiate(prefab, transform.position + new Vector3(Random.Range(-width, width), Random.Range(-height, height), 20), Quaternion.identity);
    }
}
