/*
 * Places speeder bike lanes and sends bikes across them. A static record of the last lane index
 * keeps lanes apart, giving tree slices instead when too close. Each lane fixes one direction and
 * base speed, then spawns bikes on a random timer whenever the game is not paused.
 */
using UnityEngine;

public class SpeederBikeLane : Slice {
    const int minLaneSpacing = 6;   // Only 1 lane in every minLaneSpacing: 0, 6, 12, 18...


    public float	minSpeederPeriod = 1;
	public float	maxSpeederPeriod = 4;
	public float	minSpeed = 2;
	public float	maxSpeed = 4;
	
	private float	nextSpeeder;
	private bool	direction;
	private float	speed;
	
	
	//-----
	// Create
	
	static int lastLaneIndex = 0;
	public static Slice Create(int index, bool[] previousTraversability) {
        // Within minLaneSpacing after the last lane this yields trees: with the last lane at 12,
        // index 15 gives trees and index 18 becomes a lane. An index at or below the last lane
        // always passes.
        if((index > lastLaneIndex) && (index - lastLaneIndex < minLaneSpacing)) {
            return Forest.CreateTrees(index, previousTraversability);
        }

		GameObject sliceObj = PrefabFactory.Instance.CreateSlice("speederBikeLane");
		SpeederBikeLane speederLane = sliceObj.GetComponent<SpeederBikeLane>();

        speederLane.index = index;
		speederLane.transform.position += Vector3.forward * index;
		
		speederLane.Color();
		speederLane.SetFullyTraversable();
		speederLane.StartSpeeders();
		
        lastLaneIndex = index;

        return speederLane;
	}
	
	protected void Start () {
		
	}
	
	//-----
	// Start the speeders off
	
	void StartSpeeders(){
		direction = Random.Range(0, 2) == 0;
		nextSpeeder = Time.time + Random.Range(0, maxSpeederPeriod);
		speed = Random.Range(minSpeed, maxSpeed);
	}
	
	protected override void Update () {
		// Don't do anything if paused
		if(GameData.gameState == GameState.PAUSED){
			return;
		}
		
		// Check for new speeders
		if(Time.time >= nextSpeeder){
			GameObject speederBike = PrefabFactory.Instance.CreateSpeederBike();
			Herder herder = speederBike.GetComponent<Herder>();
			// Bikes enter at x = -5 heading right or x = 15 heading left, each at the lane speed
			// scaled by 0.9 to 1.1.
			herder.Init(((direction ? -5f * Vector3.right : 15f * Vector3.right) +
				Vector3.forward * index + Vector3.up * SurfaceHeight()),
				direction ? Vector3.right : Vector3.left, speed * Random.Range(0.9f, 1.1f));
			
			nextSpeeder = Time.time + Random.Range(minSpeederPeriod, maxSpeederPeriod);
		}
		
		base.Update();
	}
	
}
