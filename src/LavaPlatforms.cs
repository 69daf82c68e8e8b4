/*
 * Builds lava slices whose safe cells continue a set of walkways kept in the static Lava.walkways
 * list, so each new slice picks up the paths of the one before. Every walkway is advanced each
 * slice. An ended one jogs sideways to a fresh lane, the cells it crosses become pipe pieces
 * shaped by their junction flags, and all other cells are deadly. A counter on Lava decides
 * whether the slice spawns robots, which Update then releases on a timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class LavaPlatforms: Liquid
{
    private const float minRobotPeriod = 1f;
    private const float maxRobotPeriod = 4f;
    private const float minSpeed = 2f;
    private const float maxSpeed = 4f;

    private bool hasRobots;
    private float nextRobot;

    public static Slice CreateWalkways(int index, bool[] previousTraversability, bool noPlatform = false)
    {
        // Indexed by lane; lane indices below come from the walkability length, so they must stay
        // under ten.
        PipeJunction[] pipeJunctions = new PipeJunction[10];
        for (int i = 0; i < pipeJunctions.Length; i++)
            pipeJunctions[i] = new PipeJunction();
        if (Lava.walkways == null)
            Lava.walkways = new List<Walkway>();
        GameObject go = PrefabFactory.Instance.CreateSlice("lavaPlatforms");
        LavaPlatforms slice = go.GetComponent<LavaPlatforms>();
        // Seeds walkways only when none exist; int Random.Range excludes its upper bound, so
        // exactly two are made, on lanes 1 to length minus 2.
        if (Lava.walkways.Count == 0)
        {
            int numWalkways = Random.Range(2, 3);
            for (int i = 0; i < numWalkways; i++)
            {
                int w = Random.Range(1, slice.walkability.Length-1);
                Lava.walkways.Add(new Walkway(w, Random.Range(3,6)));
            }
        }
        slice.index = index;
        slice.transform.position += index * Vector3.forward;
        bool[] traversability = new bool[slice.walkability.Length];
        for (int i = 0; i < traversability.Length; i++)
            traversability[i] = false;
        // Swaps are collected and applied after the loop, since changing Lava.walkways while
        // enumerating it would throw.
        List<Walkway> removeWws = new List<Walkway>();
        List<Walkway> addWws = new List<Walkway>();
        foreach (Walkway ww in Lava.walkways)
        {
            traversability[ww.index] = true;
            pipeJunctions[ww.index].back = true;
            bool oldEnded = ww.Progress();
            if (oldEnded)
            {
                removeWws.Add(ww);
                int newWW = Random.Range(2, slice.walkability.Length - 2);
                addWws.Add(new Walkway(newWW, Random.Range(3, 6)));
                pipeJunctions[ww.index].back = true;
                pipeJunctions[newWW].forward = true;
                // The jog makes every cell from the lower to the higher lane walkable and linked;
                // old lane 6 to new lane 3 gives cells 3 to 6, with 3 open right only, 6 open left
                // only, and 4 and 5 open both ways.
                int i0 = ww.index <= newWW ? ww.index : newWW;
                int i1 = ww.index >= newWW ? ww.index : newWW;
                for (int i = i0; i <= i1; i++)
                {
                    traversability[i] = true;
                    if (i != i0)
                        pipeJunctions[i].left = true;
                    if (i != i1)
                        pipeJunctions[i].right = true;
                       
                }
            }
            else
            {
                pipeJunctions[ww.index].forward = true;
            }
        }
        foreach (Walkway ww in removeWws)
            Lava.walkways.Remove(ww);
        foreach (Walkway ww in addWws)
            Lava.walkways.Add(ww);
        for (int i = 0; i < slice.walkability.Length; i++)
        {
            if (traversability[i])
            {
                slice.createSpecialObstacle(i, pipeJunctions[i].ObstacleIndex(), 0, false, true);
                slice.SetWalkability(i, true);
                slice.traversability[i] = true;
            }
            else
            {
                // Lava cells stay walkable but are not traversable and are flagged in death.
                slice.SetWalkability(i, true);
                slice.traversability[i] = false;
                slice.death[i] = true;
            }
        }
        slice.Color();
        slice.AddTrooper();
        slice.ComputeTraversability();

        slice.floaters = new List<Floater>();
        // Robots are forced after two robot-free slices in a row (counter above 1); otherwise they
        // start on a one-in-three roll.
        if (Random.Range(0, 3) == 0 || Lava.spacesSinceRobots > 1)
        {
            slice.StartRobots();
            Lava.spacesSinceRobots = 0;
        } else {
            Lava.spacesSinceRobots++;
        }
        return slice;
    }

    protected void Start() {        
    }

    void StartRobots() {
        direction = Random.Range(0, 2) == 0;
        hasRobots = true;
        nextRobot = Time.time + Random.Range(0.0f, 1f);
        speed = Random.Range(minSpeed, maxSpeed);
    }

    protected override void Update() {
        if (!hasRobots || GameData.gameState == GameState.PAUSED)
            return;

        if (Time.time >= nextRobot) {
            GameObject go = PrefabFactory.Instance.CreateLavaRobot();
            Herder robot = go.GetComponent<Herder>();
            // Robots enter at x -5 going right or x 15 going left, on the lava surface at this
            // slice's depth, with speed jittered ten percent either way.
            robot.Init(
                (direction ? -5f * Vector3.right : 15f * Vector3.right) + (Vector3.forward * index) + Vector3.up * SurfaceHeight(),
                direction ? Vector3.right : Vector3.left,
                speed * Random.Range(0.9f, 1.1f)
                );
            nextRobot = Time.time + Random.Range(minRobotPeriod, maxRobotPeriod);
        }
        base.Update();
    }
    

    void AddTrooper() {
        // One slice in five tries for a gunner; GetFreeIndex gives -1 when no cell is free, and
        // then none is placed.
        if (Random.Range(0, 5) != 0)
            return;
        int index = GetFreeIndex(true);
        if (index == -1) {
            Debug.Log("no free index");
            return;
        }        
        Debug.Log("gunner");
        Gunner.Create(this, index);
    }

    protected override Floater MakeNewFloater(float speed, int length, Floater lastFloater)
    {
        return null;
    }
}
