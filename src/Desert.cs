/*
 * Builds the desert part of a level as a row of Slice objects, one per integer index, each spawned
 * from a named prefab and pushed along Z to its index. The static factories choose what each slice
 * holds: a blank strip, the opening slice with a landing trigger, rocks, a sand worm, pit slices
 * with deadly columns, or the closing slice. The static fields carry state from one call to the
 * next. startIndex marks where the desert began, and sarlaccSpan, lastSarlaccIndex and hasSarlacc
 * let a pit keep the same columns across several slices. The index checks assume calls arrive in
 * increasing index order.
 */
using UnityEngine;

public class Desert : Slice
{
    /// <summary>
    /// Bounds on the rock count passed to makeInterior. The integer Random.Range excludes its upper
    /// bound, so callers pass maxRocks + 1 to get 1 to 3 rocks.
    /// </summary>
    private const int minRocks = 1;
    private const int maxRocks = 3;
    /// <summary>
    /// Index of the latest CreateFirst slice. CreateWorm and AddTrooper keep worms and troopers out
    /// of the five slices that start here.
    /// </summary>
    private static int startIndex = 0;
    /// <summary>
    /// Columns of the running pit, reused by each following pit slice so that the pit lines up. A
    /// startIndex of -1 means no columns have been chosen yet.
    /// </summary>
    private static IndexSpan sarlaccSpan;
    /// <summary>
    /// Index where the current pit started. CreateSarlacc blocks a new pit within 9 slices of it
    /// and closes the pit 3 slices after it.
    /// </summary>
    private static int lastSarlaccIndex;
    /// <summary>
    /// True while a pit is open and may be continued. Every factory other than CreateSarlacc clears
    /// it.
    /// </summary>
    private static bool hasSarlacc = false;

    /// <summary>
    /// Builds a fully traversable slice with no obstacles. With allBlank the exterior is skipped
    /// too.
    /// </summary>
    public static Slice CreateBlank(int index, bool[] previousTraversability, bool allBlank = false)
    {
        GameObject instance = PrefabFactory.Instance.CreateSlice("desert");
        Desert slice = instance.GetComponent<Desert>();

        slice.index = index;
        // Offsets the spawned prefab by index along Z, so slice N sits N units further forward
        // than slice 0.
        slice.transform.position += Vector3.forward * index;

        slice.Color();
        slice.SetFullyTraversable();
        if (!allBlank)
        {
            slice.makeExterior(false, true, true, false);
        }
        slice.ComputeTraversability();

        hasSarlacc = false;

        return slice;
    }

    /// <summary>
    /// Builds the opening slice: a fully traversable strip with its exterior, ten fake exteriors
    /// behind it, a landing StarshipTrigger, and every renderer turned off. The startIndex it
    /// records is what the five-slice grace period in CreateWorm and AddTrooper counts from.
    /// </summary>
    public static Slice CreateFirst(int index, bool[] previousTraversability)
    {
        GameObject instance = PrefabFactory.Instance.CreateSlice("desertFirst");
        Desert slice = instance.GetComponent<Desert>();

        slice.index = index;
        slice.transform.position += Vector3.forward * index;

        slice.Color();
        slice.SetFullyTraversable();
        slice.makeExterior(false, true, true, true);
        // i runs from 1 to 10, so fake exteriors go at offsets -1 through -10.
        for (int i = 1; i < 11; i++)
        {
            slice.makeFakeExterior(false, true, true, -i);
        }

        GameObject triggerInstance = PrefabFactory.Instance.CreateStarshipTrigger();
        // index - 10 puts the trigger level with the farthest fake exterior, at the slice's
        // surface height. Parenting it to the slice keeps it with the slice.
        triggerInstance.transform.position += Vector3.forward * (index - 10) + Vector3.up * slice.SurfaceHeight();
        triggerInstance.transform.parent = slice.transform;
        StarshipTrigger trigger = triggerInstance.GetComponent<StarshipTrigger>();
        trigger.eventType = ShipEventType.Landing;
        trigger.entranceSlice = slice;

        slice.ComputeTraversability();

        // GetComponentsInChildren also reaches the trigger parented above, so nothing under this
        // slice is drawn.
        foreach (Renderer r in instance.GetComponentsInChildren<Renderer>())
        {
            r.enabled = false;
        }

        startIndex = index;
        hasSarlacc = false;
        return slice;
    }

    /// <summary>
    /// Opens or continues a pit of deadly columns, and falls back to CreateRocks whenever no pit
    /// can be built. When called once per index, a pit started at 20 fills slices 20 to 23. Slices
    /// 24 to 28 become rocks, and 29 is the first index where a new pit may start.
    /// </summary>
    public static Slice CreateSarlacc(int index, bool[] previousTraversability, bool startSarlacc)
    {
        // Cooldown window: for a pit started at 20, calls for 20 to 28 land here. With no pit open
        // they get rocks. With a pit open they continue it and cannot start another.
        if (index >= lastSarlaccIndex && index - lastSarlaccIndex < 9)
        {
            if (!hasSarlacc)
            {
                hasSarlacc = false;
                return CreateRocks(index, previousTraversability);
            }
            startSarlacc = false;
        }

        // A new pit starts with no columns chosen; they are picked further down once the slice
        // exists. Outside the window with no pit open, a call that does not start a pit just
        // yields rocks.
        if (startSarlacc)
        {
            sarlaccSpan = new IndexSpan();
            sarlaccSpan.startIndex = -1;
            lastSarlaccIndex = index;
            hasSarlacc = true;
        }
        else
        {
            if (!hasSarlacc)
            {
                hasSarlacc = false;
                return CreateRocks(index, previousTraversability);
            }
        } 

        GameObject instance = PrefabFactory.Instance.CreateSlice("sarlacc");
        Desert slice = instance.GetComponent<Desert>();

        slice.index = index;
        slice.transform.position += Vector3.forward * index;

        slice.Color();

        // Copies the previous slice's traversability before the pit columns overwrite it.
        slice.SetTraversability(previousTraversability);

        // On a continuing slice, the columns carried in sarlaccSpan become non-walkable,
        // non-traversable and deadly.
        if (sarlaccSpan.startIndex != -1)
        {
            for (int i = sarlaccSpan.startIndex; i < sarlaccSpan.startIndex + sarlaccSpan.width; i++)
            {
                slice.walkability[i] = false;
                slice.traversability[i] = false;
                slice.death[i] = true;
            }
        }

        // The first pit slice needs a free run of exactly 4 columns. A special obstacle goes at
        // its first column, and the run becomes the span shared with later slices.
        if (startSarlacc && sarlaccSpan.startIndex == -1)
        {
            IndexSpan freeSpan = slice.GetFreeIndexSpan(4);
            if (freeSpan.startIndex != -1 && freeSpan.width == 4)
            {
                slice.createSpecialObstacle(freeSpan.startIndex, 0, 0, false, false);

                for (int i = freeSpan.startIndex; i < freeSpan.startIndex + freeSpan.width; i++)
                {
                    slice.walkability[i] = false;
                    slice.traversability[i] = false;
                    slice.death[i] = true;
                }
                sarlaccSpan = freeSpan;
            }
        }

        // The alternateMaterialParts pieces are scaled along X by the share of columns outside the
        // pit and shifted sideways. There are three cases: the pit touches the left edge, touches
        // the right edge, or sits in between.
        if (sarlaccSpan.startIndex != -1)
        {
            // Left edge, e.g. span 0..3 of 10 columns: part 0 is scaled to 6/10 and moves 4 * 0.5
            // left then 4 right, a net 2 to the right. Part 1 is destroyed.
            if (sarlaccSpan.startIndex == 0)
            {
                Vector3 size = slice.alternateMaterialParts[0].localScale;
                size.Scale(new Vector3((float)(slice.walkability.Length - sarlaccSpan.width) / (float)slice.walkability.Length, 1f, 1f));
                slice.alternateMaterialParts[0].localScale = size;
                slice.alternateMaterialParts[0].position += Vector3.left * sarlaccSpan.width * 0.5f + Vector3.right * sarlaccSpan.width;
                for (int i = sarlaccSpan.startIndex; i < sarlaccSpan.startIndex + sarlaccSpan.width; i++)
                {
                    slice.traversability[i] = false;
                    slice.walkability[i] = false;
                    slice.death[i] = true;
                }
                // makeInterior and ComputeTraversability run while the pit columns are blocked.
                // Afterwards walkability is set back to true over the pit, while traversability
                // stays false and death stays true.
                slice.makeInterior(Random.Range(minRocks, maxRocks + 1), false, true);
                slice.ComputeTraversability();
                for (int i = sarlaccSpan.startIndex; i < sarlaccSpan.startIndex + sarlaccSpan.width; i++)
                {
                    slice.walkability[i] = true;
                }

                Destroy(slice.alternateMaterialParts[1].gameObject);
            }
            else if (sarlaccSpan.startIndex + sarlaccSpan.width == slice.walkability.Length)
            {
                // Right edge, e.g. span 6..9 of 10: part 0 is scaled to 6/10 and moved 2 to the
                // left. Part 1 is destroyed.
                Vector3 size = slice.alternateMaterialParts[0].localScale;
                size.Scale(new Vector3((float)(slice.walkability.Length - sarlaccSpan.width) / (float)slice.walkability.Length, 1f, 1f));
                slice.alternateMaterialParts[0].localScale = size;
                slice.alternateMaterialParts[0].position += Vector3.left * sarlaccSpan.width * 0.5f;
                for (int i = sarlaccSpan.startIndex; i < sarlaccSpan.startIndex + sarlaccSpan.width; i++)
                {
                    slice.traversability[i] = false;
                    slice.walkability[i] = false;
                    slice.death[i] = true;
                }
                slice.makeInterior(Random.Range(minRocks, maxRocks + 1), false, true);
                slice.ComputeTraversability();
                for (int i = sarlaccSpan.startIndex; i < sarlaccSpan.startIndex + sarlaccSpan.width; i++)
                {
                    slice.walkability[i] = true;
                }

                Destroy(slice.alternateMaterialParts[1].gameObject);
            }
            else if (sarlaccSpan.startIndex != -1 && sarlaccSpan.width != 0)
            {
                // Middle, e.g. span 3..6 of 10: part 0 keeps the left 3 columns (scale 3/10, moved
                // 3.5 left). Part 1 keeps the right 3 (scale 3/10, moved 3.5 left then 7 right, a
                // net 3.5 right).
                Vector3 size = slice.alternateMaterialParts[0].localScale;
                size.Scale(new Vector3((float)sarlaccSpan.startIndex / (float)slice.walkability.Length, 1f, 1f));
                slice.alternateMaterialParts[0].localScale = size;
                slice.alternateMaterialParts[0].position += Vector3.left * (slice.walkability.Length - sarlaccSpan.startIndex) * 0.5f;
                size = slice.alternateMaterialParts[1].localScale;
                size.Scale(new Vector3((float)(slice.walkability.Length - (sarlaccSpan.startIndex + sarlaccSpan.width)) / (float)slice.walkability.Length, 1f, 1f));
                slice.alternateMaterialParts[1].localScale = size;
                slice.alternateMaterialParts[1].position += Vector3.left * (sarlaccSpan.startIndex + sarlaccSpan.width) * 0.5f + Vector3.right * (sarlaccSpan.startIndex + sarlaccSpan.width);

                for (int i = sarlaccSpan.startIndex; i < sarlaccSpan.startIndex + sarlaccSpan.width; i++)
                {
                    slice.traversability[i] = false;
                    slice.walkability[i] = false;
                    slice.death[i] = true;
                }
                slice.makeInterior(Random.Range(minRocks, maxRocks + 1), false, true);
                slice.ComputeTraversability();
                for (int i = sarlaccSpan.startIndex; i < sarlaccSpan.startIndex + sarlaccSpan.width; i++)
                {
                    slice.walkability[i] = true;
                }
            }
            else
            {
                // Reached only for a span of zero width; only rocks are added.
                slice.makeInterior(Random.Range(minRocks, maxRocks + 1), false, true);
                slice.ComputeTraversability();
            }
        }
        else
        {
            // No 4-column run was free, so the pit prefab is discarded and this index becomes a
            // rock slice. CreateRocks also clears hasSarlacc, which closes the pit.
            Destroy(slice.gameObject);

            return CreateRocks(index, previousTraversability);
        }

        slice.makeExterior(false, true, true, true);

        // Closes the pit after its fourth slice: started at 20, the slice built at 23 clears
        // hasSarlacc.
        if (index >= lastSarlaccIndex + 3)
        {
            hasSarlacc = false;
        }

        slice.AddTrooper();

        return slice;
    }

    /// <summary>
    /// Worms appear only from the sixth slice after startIndex; earlier indices get rock slices.
    /// Otherwise a plain desert slice gets a SandWorm created for it and added to its owned
    /// objects.
    /// </summary>
    public static Slice CreateWorm(int index, bool[] previousTraversability)
    {
        if (index - startIndex < 5)
        {
            return CreateRocks(index, previousTraversability);
        }

        GameObject worm = PrefabFactory.Instance.CreateSlice("desert");
        Desert wormDesert = worm.GetComponent<Desert>();

        wormDesert.index = index;
        wormDesert.transform.position += Vector3.forward * index;

        SandWorm sandWorm = SandWorm.Create(wormDesert);
        wormDesert.AddOwnedObject(sandWorm.gameObject);

        wormDesert.Color();
        wormDesert.SetFullyTraversable();
        wormDesert.makeExterior(false, true, true, true);
        wormDesert.ComputeTraversability();

        hasSarlacc = false;

        wormDesert.AddTrooper();

        return wormDesert;
    }

    /// <summary>
    /// The general desert slice. It copies the previous traversability and adds 1 to 3 rocks. In 1
    /// of 4 slices it also adds a special obstacle, with a random value from 0 to 3 as the third
    /// argument.
    /// </summary>
    public static Slice CreateRocks(int index, bool[] previousTraversability)
    {
        GameObject instance = PrefabFactory.Instance.CreateSlice("desert");
        Desert slice = instance.GetComponent<Desert>();
        slice.index = index;
        slice.transform.position += Vector3.forward * index;

        slice.Color();
        slice.SetTraversability(previousTraversability);
        slice.makeInterior(Random.Range(minRocks, maxRocks + 1), false, true);

        // GetFreeIndex runs before the dice roll. A negative result skips the obstacle.
        int freeIndex = slice.GetFreeIndex(false);
        if (Random.Range(0, 4) == 0 && freeIndex >= 0)
        {
            slice.createSpecialObstacle(freeIndex, 0, Random.Range(0, 4), false, true);
        }

        slice.makeExterior(false, true, true, true);
        slice.AddTrooper();
        slice.ComputeTraversability();

        hasSarlacc = false;

        return slice;
    }

    /// <summary>
    /// Closing slice: an exterior plus nine fake layers at offsets 1 to 9. Each layer gets a fake
    /// interior count of Random.Range(i, 11), that is i to 10, so layer 9 always gets 9 or 10.
    /// </summary>
    public static Slice CreateLast(int index, bool[] previousTraversability)
    {
        GameObject instance = PrefabFactory.Instance.CreateSlice("desertLast");
        Desert slice = instance.GetComponent<Desert>();

        slice.index = index;
        slice.transform.position += Vector3.forward * index;

        slice.Color();
        slice.SetFullyTraversable();
        slice.makeExterior(false, true, true, true);
        for (int i = 1; i < 10; i++)
        {
            slice.makeFakeInterior(Random.Range(i, 11), false, false, i);
            slice.makeFakeExterior(false, true, true, i);
        }

        slice.ComputeTraversability();

        hasSarlacc = false;

        return slice;
    }

    /// <summary>
    /// Spawn odds rise with index. Random.Range(0, range) == 0 succeeds 1 in 3 up to 300, 1 in 2 up
    /// to 600, and always beyond that. Nothing spawns within five slices of startIndex.
    /// </summary>
    private void AddTrooper()
    {
        int range = 3;
        if (index > 600)
        {
            range = 1;
        }
        else if (index > 300)
        {
            range = 2;
        }
        if (Random.Range(0, range) == 0 && index - startIndex >= 5)
        {
            // The trooper stands on a column from GetTraversableIndex(true). A result of -1 means
            // there is none, and the slice stays empty.
            int freeIndex = GetTraversableIndex(true);
            if (freeIndex == -1)
            {
                Debug.Log("no free index");
                return;
            }
            // A second roll picks the type: a gunner 1 in 3 up to index 200, 1 in 2 up to 500, and
            // always beyond. E.g. at index 450 a trooper spawns with odds 1/2 and, if spawned, is
            // a gunner with odds 1/2.
            range = 3;
            if (index > 500)
            {
                range = 1;
            }
            else if (index > 200)
            {
                range = 2;
            }
            if (Random.Range(0, range) == 0)
            {
                Gunner.CreateSand(this, freeIndex);
            }
            else
            {
                Melee.CreateSand(this, freeIndex);
            }
        }
    }
}
