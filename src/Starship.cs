/*
 * Builds the slices inside the spaceship: hallway mazes, cargo rooms, shocker rows, plain decks,
 * and the staged entrance, landing and exit rows. Static state links one call to the next.
 * hallways carries corridor lanes forward, crates blocks the lanes behind a big crate on the next
 * cargo slice, and shipShockers chains each shocker row to the previous one. entranceProgress and
 * exitProgress count entrance and exit slices and pick each one's shape. Inner lanes 1 to length-2
 * usually get a special obstacle variant chosen by index parity, and the edge lanes are made
 * unwalkable. PlayerCanProgress holds the player at exit stage 5 until SetCanExitSpaceship is
 * called.
 */
using UnityEngine;
using System.Collections.Generic;

public class Starship : Slice
{
	/// <summary>
	/// Inclusive range of makeInterior obstacles per cargo slice; the + 1 at the call gives 0 to 4.
	/// </summary>
	private const int minCargoObstacles = 0;
	private const int maxCargoObstacles = 4;

    /// <summary>
    /// A corridor fixed to one lane for bend slices, after which CreateHallways replaces it with a
    /// corridor in a new lane.
    /// </summary>
    private class Hallway
    {
        public int index;
        public int bend;
        public int progress;

        public Hallway(int index, int bend)
        {
            this.index = index;
            this.bend = bend;
            this.progress = 0;
        }

        /// <summary>
        /// Returns true only on the call where progress reaches bend: with bend 3 it returns false,
        /// false, then true. The hallway is removed right after, so it never advances past bend.
        /// </summary>
        public bool Progress()
        {
            ++this.progress;
            if (this.progress == this.bend)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Live corridors, created on first use and cleared by CreateExit, so a later hallway section
    /// starts with new lanes.
    /// </summary>
    private static List<Hallway> hallways;

    private static int hallwayLength = 0;

    /// <summary>
    /// Lays a maze row: every inner lane is blocked except corridor lanes, plus the sideways run
    /// each ending corridor cuts to its replacement.
    /// </summary>
    public static Slice CreateHallways(int index, bool[] previousTraversability)
    {
        // Dropping pending crate spans here means lanes behind a crate from an earlier cargo run
        // are not blocked in a later one.
        if (crates != null)
            crates.Clear();
        if (hallways == null)
            hallways = new List<Hallway>();
        GameObject obj = PrefabFactory.Instance.CreateSlice("starship");
        Starship starship = obj.GetComponent<Starship>();
        if (hallways.Count == 0)
        {
            // On an empty list, 1 to 3 corridors are seeded in lanes 1 to length-2, each lasting 2
            // to 8 slices.
            int hallwayCount = Random.Range(1, 4);
            for (int i = 0; i < hallwayCount; ++i)
            {
                int lane = Random.Range(1, starship.walkability.Length - 1);
                hallways.Add(new Hallway(lane, Random.Range(2, 9)));
            }
        }
        starship.index = index;
        starship.transform.position += Vector3.forward * index;
        bool[] blocked = new bool[starship.walkability.Length];
        for (int i = 0; i < blocked.Length; ++i)
            blocked[i] = true;
        for (int i = 1; i < starship.walkability.Length - 1; ++i)
            starship.createSpecialObstacle(i, index % 2 != 0 ? 1 : 0, 0, false, true);
        List<Hallway> endedHallways = new List<Hallway>();
        List<Hallway> newHallways = new List<Hallway>();
        foreach (Hallway hallway in hallways)
        {
            // Every lane starts blocked; a corridor lane is cleared here.
            blocked[hallway.index] = false;
            if (hallway.Progress())
            {
                endedHallways.Add(hallway);
                // The new lane is drawn from 2 to length-3, and every lane between the old and new
                // lane, inclusive, is opened. For example, an old lane 2 and a new lane 5 open
                // lanes 2, 3, 4 and 5 on this slice.
                int newLane = Random.Range(2, starship.walkability.Length - 2);
                newHallways.Add(new Hallway(newLane, Random.Range(2, 9)));
                int lane = hallway.index > newLane ? newLane : hallway.index;
                while (lane <= (hallway.index >= newLane ? hallway.index : newLane))
                {
                    blocked[lane] = false;
                    ++lane;
                }
            }
        }
        // Removing and adding happen after the loop because changing a List inside foreach throws
        // InvalidOperationException.
        foreach (Hallway hallway in endedHallways)
            hallways.Remove(hallway);
        foreach (Hallway hallway in newHallways)
            hallways.Add(hallway);
        // Blocked inner lanes get variant 3 with a random third argument from 0 to 3; open lanes
        // are only marked traversable.
        for (int i = 1; i < starship.walkability.Length - 1; ++i)
        {
            if (blocked[i])
                starship.createSpecialObstacle(i, 3, Random.Range(0, 4), false, false);
            else
                starship.traversability[i] = true;
        }
        starship.createSpecialObstacle(0, 2, 0, false, true);
        starship.makeFencing(FencingType.Interior, false, null, true, true);
        starship.SetWalkability(0, false);
        starship.SetWalkability(starship.walkability.Length - 1, false);
        starship.AddTrooper();
        starship.Color();
        starship.makeExterior(false, true, true, false);
        starship.ComputeTraversability();
        return starship;
    }

	/// <summary>
	/// Two-lane spans that hold a big crate on the latest cargo slice; the next cargo slice blocks
	/// the same lanes.
	/// </summary>
	private static List<IndexSpan> crates;

	/// <summary>
	/// Cargo room: previous lane state is carried in, lane 1 is mostly kept open, and lanes behind
	/// last slice's big crate are closed. A new two-lane crate may be placed, then 0 to 4 interior
	/// obstacles and maybe an enemy.
	/// </summary>
	public static Slice CreateCargo(int index, bool[] previousTraversability, bool useBigCrates = true)
	{
		if(crates == null)
		{
			crates = new List<IndexSpan>();
		}

		GameObject obj = PrefabFactory.Instance.CreateSlice("starship");
		Starship slice = obj.GetComponent<Starship>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;

		for (int i = 1; i < slice.walkability.Length - 1; i++)
		{
			slice.createSpecialObstacle(i, index % 2 == 0 ? 0 : 1, 0, false, true);
		}
		slice.createSpecialObstacle(0, 2, 0, false, true);
		slice.makeFencing(FencingType.Interior, false, null, true, true);
		slice.walkability[0] = false;
		slice.walkability[slice.walkability.Length - 1] = false;

		slice.SetTraversability(previousTraversability);
		// Lane 1 stays closed with a normal obstacle only if it was already closed and a 1-in-4
		// roll hits; otherwise it is forced traversable.
		if (!slice.traversability[1] && Random.Range(0, 4) == 0)
		{
			slice.createObstacle(1, Random.Range(0, 3), 0, 1);
		}
		else
		{
			slice.traversability[1] = true;
		}

		List<IndexSpan> toRemove = new List<IndexSpan>();
		// Each stored span closes its two lanes here once and is dropped. A crate therefore blocks
		// its own slice and the next cargo slice, or persists until CreateHallways clears it.
		foreach (IndexSpan crateSpan in crates)
		{
			slice.walkability[crateSpan.startIndex] = false;
			slice.traversability[crateSpan.startIndex] = false;
			slice.walkability[crateSpan.startIndex + 1] = false;
			slice.traversability[crateSpan.startIndex + 1] = false;
			toRemove.Add(crateSpan);
		}

		foreach (IndexSpan span in toRemove)
		{
			crates.Remove(span);
		}

		if (useBigCrates)
		{
			IndexSpan span = slice.GetFreeIndexSpan(2);
			// A coin flip plus a free span of exactly two lanes; the span is saved so the
			// following cargo slice blocks it too.
			if (Random.Range(0, 2) == 0 && span.startIndex != -1 && span.width == 2)
			{
				slice.createSpecialObstacle(span.startIndex, 4, 0, false, false);
				slice.walkability[span.startIndex] = false;
				slice.traversability[span.startIndex] = false;
				slice.walkability[span.startIndex + 1] = false;
				slice.traversability[span.startIndex + 1] = false;

				crates.Add(span);
			}
		}

		slice.makeInterior(Random.Range(minCargoObstacles, maxCargoObstacles + 1), true, true);
		slice.SetWalkability(0, false);
		slice.SetWalkability(slice.walkability.Length - 1, false);

		slice.AddTrooper();
	
		slice.Color();

		slice.makeExterior(false, true, true, false);
		slice.ComputeTraversability();

		return slice;
	}

	/// <summary>
	/// Plain deck with no cargo or maze: all lanes end up traversable.
	/// </summary>
	public static Slice CreateBlank(int index, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice("starship");
		Starship slice = obj.GetComponent<Starship>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;

		for (int i = 1; i < slice.walkability.Length - 1; i++)
		{
			slice.createSpecialObstacle(i, index % 2 == 0 ? 0 : 1, 0, false, true);
		}
		slice.createSpecialObstacle(0, 2, 0, false, true);
		slice.makeFencing(FencingType.Interior, false, null, true, true);
		slice.SetWalkability(0, false);
		slice.SetWalkability(slice.walkability.Length - 1, false);

		// AddTrooper runs before SetFullyTraversable, so its lane search sees the lane state as it
		// is at this point.
		slice.AddTrooper();
		slice.Color();
		slice.SetFullyTraversable();
		slice.makeExterior(false, true, true, false);
		slice.ComputeTraversability();

		return slice;
	}

	/// <summary>
	/// Stage counters for entrance (also advanced by CreateLanding) and exit rows; each call reads
	/// its counter and then increments it.
	/// </summary>
	public static int entranceProgress = 0;
	public static int exitProgress = 0;

	/// <summary>
	/// Builds the next entrance stage. Stage 0 carries the takeoff trigger and ship obstacle and
	/// locks the exit. Stages 0 to 2 leave the two centre lanes walkable, and stages 3, 4 and 5
	/// widen this to 4, 6 and 8 lanes; later stages stay at 8. Stages 2 to 5 use ship variants 4 to
	/// 7, each shifted back one more unit.
	/// </summary>
	public static Slice CreateEntrance(int index, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice("starshipEntrance");
		Starship slice = obj.GetComponent<Starship>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;

		int startWalk = 0;
		int endWalk = slice.walkability.Length - 1;

		switch (entranceProgress)
		{
			case 0:
				{
					GameObject trigger = PrefabFactory.Instance.CreateStarshipTrigger();
					// The trigger sits one unit ahead of the slice at surface height and keeps the
					// ship obstacle so it can act on it.
					trigger.transform.position += Vector3.forward * (index + 1) + Vector3.up * slice.SurfaceHeight();
					trigger.transform.parent = slice.transform;
					StarshipTrigger starshipTrigger = trigger.GetComponent<StarshipTrigger>();
					starshipTrigger.entranceSlice = slice;
					starshipTrigger.eventType = ShipEventType.Takeoff;

					GameObject shipObstacle = slice.createSpecialObstacle(0, 0, 0, false, true);
					shipObstacle.transform.position += Vector3.forward;
                    starshipTrigger.ship = shipObstacle;

					startWalk = (slice.walkability.Length / 2) - 1;
					endWalk = slice.walkability.Length / 2;
					// Re-locks the stage-5 exit row until SetCanExitSpaceship is called.
					canExitSpaceship = false;

					slice.deferDeletionBy = 15;

					break;
				}

			case 1:
				{
					slice.DisallowBacktracking();

					startWalk = (slice.walkability.Length / 2) - 1;
					endWalk = slice.walkability.Length / 2;

					slice.createSpecialObstacle(0, 3, 0, false, true);

					break;
				}

			case 2:
				{
					startWalk = (slice.walkability.Length / 2) - 1;
					endWalk = slice.walkability.Length / 2;

					GameObject shipObstacle = slice.createSpecialObstacle(0, 4, 0, false, true);
					shipObstacle.transform.position += Vector3.back;

				}
				break;

			case 3:
				{
					startWalk = (slice.walkability.Length / 2) - 2;
					endWalk = (slice.walkability.Length / 2) + 1;

					GameObject shipObstacle = slice.createSpecialObstacle(0, 5, 0, false, true);
					shipObstacle.transform.position += Vector3.back * 2;
				}
				break;

			case 4:
				{
					startWalk = (slice.walkability.Length / 2) - 3;
					endWalk = (slice.walkability.Length / 2) + 2;

					GameObject shipObstacle = slice.createSpecialObstacle(0, 6, 0, false, true);
					shipObstacle.transform.position += Vector3.back * 3;
				}
				break;

			case 5:
				{
					startWalk = (slice.walkability.Length / 2) - 4;
					endWalk = (slice.walkability.Length / 2) + 3;

					GameObject shipObstacle = slice.createSpecialObstacle(0, 7, 0, false, true);
					shipObstacle.transform.position += Vector3.back * 4;
				}
				break;

			default:
				startWalk = (slice.walkability.Length / 2) - 4;
				endWalk = (slice.walkability.Length / 2) + 3;
				break;
		}

		// Rewrites every lane: outside the band both flags are false, inside both are true. With
		// 10 lanes, stage 3 opens lanes 3 to 6.
		for (int i = 0; i < slice.walkability.Length; i++)
		{
			if (i < startWalk || i > endWalk)
			{
				slice.walkability[i] = false;
				slice.traversability[i] = false;
			}
			else
			{
				slice.walkability[i] = true;
				slice.traversability[i] = true;

				// Band lanes get a parity variant (1 on even index, 2 on odd) only from stage 1
				// on.
				if (entranceProgress > 0)
				{
					slice.createSpecialObstacle(i, index % 2 == 0 ? 1 : 2, 0, false, true);
				}
			}
		}

		slice.Color();
		slice.SetWalkability(0, false);
		slice.SetWalkability(slice.walkability.Length - 1, false);
		slice.makeExterior(false, true, true, false);
		slice.ComputeTraversability();

		++entranceProgress;

		return slice;
	}

	/// <summary>
	/// True only on the slice built at exit stage 5, the one row whose PlayerCanProgress can say
	/// no.
	/// </summary>
	private bool isExit = false;

	/// <summary>
	/// Builds the next exit stage, 0 to 6, each with its own walkable band and ship variant 0 or 3
	/// to 9. From stage 7 on no case matches, so the whole row opens and only the edge lanes are
	/// closed afterwards.
	/// </summary>
	public static Slice CreateExit(int index, bool[] previousTraversability)
	{

        if (hallways != null)
            hallways.Clear();
		GameObject obj = PrefabFactory.Instance.CreateSlice("starshipExit");
		Starship slice = obj.GetComponent<Starship>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;

		int startWalk = 0;
		int endWalk = slice.walkability.Length - 1;

		switch (exitProgress)
		{
			case 0:
				{
					GameObject shipObstacle = slice.createSpecialObstacle(0, 0, 0, false, true);
					// Kept in a static on StarshipTrigger, so the trigger code can reach it.
					StarshipTrigger.shipExit = shipObstacle;

					startWalk = (slice.walkability.Length / 2) - 4;
					endWalk = (slice.walkability.Length / 2) + 3;

					slice.createSpecialObstacle(0, 3, 0, false, true);
					slice.deferDeletionBy = 15;
					break;
				}

			case 1:
				{
					startWalk = (slice.walkability.Length / 2) - 3;
					endWalk = (slice.walkability.Length / 2) + 2;

					GameObject shipObstacle = slice.createSpecialObstacle(0, 4, 0, false, true);
					shipObstacle.transform.position += Vector3.back;
				}
				break;

			case 2:
				{
					startWalk = (slice.walkability.Length / 2) - 3;
					endWalk = (slice.walkability.Length / 2) + 2;

					GameObject shipObstacle = slice.createSpecialObstacle(0, 5, 0, false, true);
					shipObstacle.transform.position += Vector3.back * 2;
				}
				break;

			case 3:
				{
					startWalk = (slice.walkability.Length / 2) - 2;
					endWalk = (slice.walkability.Length / 2) + 1;

					GameObject shipObstacle = slice.createSpecialObstacle(0, 6, 0, false, true);
					shipObstacle.transform.position += Vector3.back * 3;
				}
				break;

			case 4:
				{
					startWalk = (slice.walkability.Length / 2) - 2;
					endWalk = (slice.walkability.Length / 2) + 1;

					GameObject shipObstacle = slice.createSpecialObstacle(0, 7, 0, false, true);
					shipObstacle.transform.position += Vector3.back * 4;
				}
				break;

			case 5:
				{
					startWalk = (slice.walkability.Length / 2) - 3;
					endWalk = (slice.walkability.Length / 2) + 2;

					GameObject shipObstacle = slice.createSpecialObstacle(0, 8, 0, false, true);
					shipObstacle.transform.position += Vector3.back * 5;

					slice.isExit = true;
				}
				break;

			case 6:
				{
					startWalk = (slice.walkability.Length / 2) - 3;
					endWalk = (slice.walkability.Length / 2) + 2;

					GameObject shipObstacle = slice.createSpecialObstacle(0, 9, 0, false, true);
					shipObstacle.transform.position += Vector3.back * 6;
				}
				break;
		}



		for (int i = 0; i < slice.walkability.Length; i++)
		{
			if (i < startWalk || i > endWalk)
			{
				slice.walkability[i] = false;
				slice.traversability[i] = false;
			}
			else
			{
				// Stage 6 keeps only the two centre lanes open; stages 3 and 4 close those two and
				// leave the lanes beside them. With 10 lanes, stage 3 has band 3 to 6 with 4 and 5
				// closed; stage 6 has band 2 to 7 with only 4 and 5 open.
				if((exitProgress == 6 && (i <= (slice.walkability.Length / 2) - 2 || i >= (slice.walkability.Length / 2) + 1)) ||
				   ((exitProgress == 3 || exitProgress == 4) && (i == (slice.walkability.Length / 2) - 1 || i == (slice.walkability.Length / 2))))
				{
					slice.walkability[i] = false;
					slice.traversability[i] = false;
				}
				else
				{
					slice.walkability[i] = true;
					slice.traversability[i] = true;
				}

				// Every band lane gets a parity variant, including the lanes closed just above.
				slice.createSpecialObstacle(i, index % 2 == 0 ? 1 : 2, 0, false, true);
			}
		}

		slice.Color();
		slice.SetWalkability(0, false);
		slice.SetWalkability(slice.walkability.Length - 1, false);
		slice.makeExterior(false, true, true, false);
		slice.ComputeTraversability();

		++exitProgress;

		return slice;
	}

	/// <summary>
	/// Fixed two-centre-lane row built on the entrance prefab. When entranceProgress is above 0,
	/// each open lane gets a parity variant and a variant 3 obstacle. It advances the same counter
	/// as CreateEntrance.
	/// </summary>
	public static Slice CreateLanding(int index, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice("starshipEntrance");
		Starship slice = obj.GetComponent<Starship>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;

		int startWalk = (slice.walkability.Length / 2) - 1;
		int endWalk = (slice.walkability.Length / 2);

		for (int i = 0; i < slice.walkability.Length; i++)
		{
			if (i < startWalk || i > endWalk)
			{
				slice.walkability[i] = false;
				slice.traversability[i] = false;
			}
			else
			{
				slice.walkability[i] = true;
				slice.traversability[i] = true;

				if (entranceProgress > 0)
				{
					slice.createSpecialObstacle(i, index % 2 == 0 ? 1 : 2, 0, false, true);
					slice.createSpecialObstacle(i, 3, 0, false, true);
				}
			}
		}

		slice.Color();
		slice.SetWalkability(0, false);
		slice.SetWalkability(slice.walkability.Length - 1, false);
		slice.makeExterior(false, true, true, false);
		slice.ComputeTraversability();

		++entranceProgress;

		return slice;
	}

	/// <summary>
	/// Latest shocker in each column, indexed left to right; each new row links to it and then
	/// replaces it.
	/// </summary>
	private static List<ShipShocker> shipShockers;
	/// <summary>
	/// Rows of shockers appear only on slices an even distance from this index.
	/// </summary>
	private static int shockerStartIndex;

	/// <summary>
	/// Lays a shocker row: odd inner lanes plus the last lane, only when index - shockerStartIndex
	/// is even. With 8 lanes that is lanes 1, 3, 5 and 7, so four shockers. A start call clears and
	/// refills shipShockers. Later calls overwrite shipShockers[i], so a start call with the same
	/// lane count must come first.
	/// </summary>
	public static Slice CreateShockers(int index, bool[] previousTraversability, bool start = false)
	{
		if (start)
		{
			shockerStartIndex = index;

			if (shipShockers == null)
			{
				shipShockers = new List<ShipShocker>();
			}
			else
			{
				shipShockers.Clear();
			}
		}

		GameObject obj = PrefabFactory.Instance.CreateSlice("starship");
		Starship slice = obj.GetComponent<Starship>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;

		ShipShocker prevShocker = null;
		int i = 0;
		for (int j = 1; j < slice.walkability.Length - 1; j++)
		{
			slice.createSpecialObstacle(j, index % 2 == 0 ? 0 : 1, 0, false, true);
			if (j % 2 == 1 && (index - shockerStartIndex) % 2 == 0)
			{
				GameObject obstacle = slice.createSpecialObstacle(j, 5, 0, false, true);
				ShipShocker shocker = obstacle.GetComponent<ShipShocker>();
				// The outermost shockers (lane 1 here, last lane below) are nudged 0.25 inward.
				if (j == 1)
				{
					shocker.transform.position += 0.25f * Vector3.right;
				}

				if (prevShocker != null)
				{
					// Links each shocker to its left neighbour in the same row.
					shocker.SetLeftSlave(prevShocker);
				}
				
				prevShocker = shocker;

				if (start)
				{
					shipShockers.Add(shocker);
				}
				else
				{
					// The lane 1 shocker and the last-lane shocker below get no back link to the
					// previous row.
					if (j != 1)
					{
						shocker.SetBackSlave(shipShockers[i]);
					}

					shipShockers[i] = shocker;
					i++;
				}
			}
		}

		if ((index - shockerStartIndex) % 2 == 0)
		{
			GameObject obstacle = slice.createSpecialObstacle(slice.walkability.Length - 1, 5, 0, false, true);
			ShipShocker shocker = obstacle.GetComponent<ShipShocker>();
			shocker.transform.position -= 0.25f * Vector3.right;
			
			if (prevShocker != null)
			{
				shocker.SetLeftSlave(prevShocker);
			}

			if (start)
			{
				shipShockers.Add(shocker);
			}
			else
			{
				shipShockers[i] = shocker;
				i++;
			}
		}

		slice.createSpecialObstacle(0, 2, 0, false, true);
		slice.makeFencing(FencingType.Interior, false, null, true, true);
		slice.SetWalkability(0, false);
		slice.SetWalkability(slice.walkability.Length - 1, false);

		slice.AddTrooper();
		slice.Color();
		slice.SetFullyTraversable();
		slice.makeExterior(false, true, true, false);
		slice.ComputeTraversability();

		return slice;
	}

	public override void UseBackgroundColor()
	{
	}

	/// <summary>
	/// Only the exit stage-5 slice can block progress, and only while canExitSpaceship is false.
	/// </summary>
	public override bool PlayerCanProgress()
	{
		if(isExit)
		{
			return canExitSpaceship;
		}

		return true;
	}

	/// <summary>
	/// Shared by all starship slices: reset by entrance stage 0 and set by SetCanExitSpaceship.
	/// </summary>
	private static bool canExitSpaceship = false;
	public static void SetCanExitSpaceship()
	{
		canExitSpaceship = true;
	}

	/// <summary>
	/// Kept apart from Snow's counter, so spacing restarts between the two regions.
	/// </summary>
	private static int lastTrooperIndex;

	/// <summary>
	/// Within 5 slices of the last spawn a 1-in-5 roll is needed; beyond that a spawn is always
	/// tried. There is no start-of-section gap here. Half the spawns are Gunners and half red Melee
	/// enemies.
	/// </summary>
	private void AddTrooper()
	{
		if (Random.Range(0, 5) != 0 && index - lastTrooperIndex < 5)
		{
			return;
		}


		int freeIndex = this.GetTraversableIndex(true);
		if (freeIndex == -1)
		{
			Debug.Log("no free index");
			return;
		}


		Debug.Log("gunner");
		if(Random.Range(0, 2) == 0)
		{
			Gunner.Create(this, freeIndex);
		}
		else
		{
			Melee.CreateRed(this, freeIndex);
		}

		lastTrooperIndex = index;
	}

}
