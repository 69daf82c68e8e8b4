/*
 * Creates TonTon lanes that start already populated and then keep spawning TonTons across the
 * lane. Each lane fixes one direction and one speed for all its TonTons. It prewarms five of them
 * spread along the path, then spawns one more whenever its timer comes due, with gaps drawn from
 * the period range.
 */
using UnityEngine;
using System.Collections.Generic;

public class TonTonLane : Slice {
    const int minLaneSpacing = 6;   // Only 1 lane in every minLaneSpacing: 0, 6, 12, 18...


    public float minTonTonPeriod = 1;
    public float maxTonTonPeriod = 4;
    public float minSpeed = 2;
    public float maxSpeed = 4;

    float nextTonTon;
    bool direction;
    float speed;

    public static Slice Create(int index, bool[] previousTraversability) {
        GameObject sliceObj = PrefabFactory.Instance.CreateSlice("tonTonLane");
        TonTonLane tonTonLane = sliceObj.GetComponent<TonTonLane>();

        tonTonLane.index = index;
        tonTonLane.transform.position += Vector3.forward * index;

        tonTonLane.Color();
        tonTonLane.SetFullyTraversable();
        tonTonLane.StartTonTons();

        lastLaneIndex = index;

        return tonTonLane;
    }

    protected void Start() {

    }

    static int lastLaneIndex = 0;
    void StartTonTons() {
        direction = Random.Range(0, 2) == 0;
        speed = Random.Range(minSpeed, maxSpeed);
        nextTonTon = Time.time;

        // Create some starting tontons
        List<Herder> tontons = new List<Herder>();
        // Every TonTon starts at the spawn point, and after each one is added, all TonTons made so
        // far are pushed ahead by speed times a fresh gap. With speed 3 and every gap 2, the fifth
        // moves 6 units and the first 30, leaving them 6 apart.
        for(int i = 0; i < 5; i++) {
            GameObject tonTon = PrefabFactory.Instance.CreateTonTon();
            Herder herder = tonTon.GetComponent<Herder>();
            herder.Init(((direction ? -5f * Vector3.right : 15f * Vector3.right) +
                Vector3.forward * index + Vector3.up * SurfaceHeight()),
                direction ? Vector3.right : Vector3.left, speed);
            tontons.Add(herder);

            // Move ahead some random time
            float gap = Random.Range(minTonTonPeriod, maxTonTonPeriod);
            foreach(Herder eachHerder in tontons) {
                eachHerder.transform.position += (direction ? Vector3.right : Vector3.left) * speed * gap;
            }
        }
    }

    protected override void Update() {
        // Don't do anything if paused
        if(GameData.gameState == GameState.PAUSED) {
            return;
        }

        // Until the player starts, the due time slides forward with each frame, so waiting does
        // not build up spawns; this return, like the pause return, also skips base.Update.
        if(!MainPlayer.Instance.HasStartedPlaying()) {
            nextTonTon += Time.deltaTime;
            return;
        }

        // Check for new tons
        if(Time.time >= nextTonTon) {
            GameObject tonTon = PrefabFactory.Instance.CreateTonTon();
            Herder herder = tonTon.GetComponent<Herder>();
            herder.Init(((direction ? -5f * Vector3.right : 15f * Vector3.right) +
                Vector3.forward * index + Vector3.up * SurfaceHeight()),
                direction ? Vector3.right : Vector3.left, speed);

            nextTonTon = Time.time + Random.Range(minTonTonPeriod, maxTonTonPeriod);
        }

        base.Update();
    }
}
