/*
 * Creates a fully traversable lane slice that mammoths, driven as Herder components, cross
 * sideways in one direction at one speed. Creation pre-spawns a herd already spread along the
 * lane. Update then adds a mammoth at the lane's edge every one to four seconds once the player
 * has begun.
 */
using UnityEngine;
using System.Collections.Generic;

public class MammothLane: Slice {
	const int minLaneSpacing = 6;
	
	/// <summary>
	/// Set by Create to the newest lane's index.
	/// </summary>
	static int lastLaneIndex = 0;
	
	float nextMammoth;
	bool direction;
	float speed;
	public float minMammothPeriod = 1f;
	public float maxMammothPeriod = 4f;
	public float minSpeed = 2f;
	public float maxSpeed = 4f;
	
	public static Slice Create(int index, bool[] previousTraversability)
    {
		GameObject go = PrefabFactory.Instance.CreateSlice("mammothLane");
		MammothLane slice = go.GetComponent<MammothLane>();
        slice.index = index;
		slice.transform.position += index * Vector3.forward;
		
		slice.Color();
		slice.SetFullyTraversable();
		slice.StartMammoths();
		lastLaneIndex = index;
		
		return slice;
	}
	
	protected void Start () {
	}
	
	void StartMammoths() {
		direction = Random.Range(0, 2) == 0;
		speed = Random.Range(minSpeed, maxSpeed);
		nextMammoth = Time.time;
		List<Herder> herders = new List<Herder>();
		// Each new mammoth starts at the edge, then the whole herd so far moves one random gap
		// ahead, so earlier ones end furthest in; at speed 3 with gaps of 2, five spawned from x
		// -5 end at 25, 19, 13, 7 and 1.
		for (int i = 0; i < 5; i++) {
			GameObject mammoth = PrefabFactory.Instance.CreateMammoth();
			Herder herder = mammoth.GetComponent<Herder>();
			herder.Init(
				(direction ? -5f * Vector3.right : 15f * Vector3.right) + (Vector3.forward * (index + 0.5f)) + Vector3.up * SurfaceHeight(),
				direction ? Vector3.right : Vector3.left,
				speed
				);
			herders.Add(herder);
			
			float creationSpacing = Random.Range(minMammothPeriod, maxMammothPeriod);
			foreach (Herder spawned in herders) {
				spawned.transform.position += (direction ? Vector3.right : Vector3.left) * speed * creationSpacing;
			}
			
		}
	}
	
	protected override void Update () {
		if (GameData.gameState == GameState.PAUSED)
			return;
        if (!MainPlayer.Instance.HasStartedPlaying())
        {
            // Pushing the timer along with each frame keeps it from elapsing while waiting, so the
            // first mammoth comes right after play starts.
            nextMammoth += Time.deltaTime;
            return;
        }
        if (Time.time >= nextMammoth) {
            GameObject go = PrefabFactory.Instance.CreateMammoth();
            Herder herder = go.GetComponent<Herder>();
            herder.Init(
                (direction ? -5f * Vector3.right : 15f * Vector3.right) + (Vector3.forward * (index+0.5f)) + Vector3.up * SurfaceHeight(),
                direction ? Vector3.right : Vector3.left,
                speed
                );
            nextMammoth = Time.time + Random.Range(minMammothPeriod, maxMammothPeriod);
        }
        base.Update();
	}
}
