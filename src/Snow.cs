/*
 * Builds the snow-region track slices. Each factory spawns a prefab, takes its Snow component and
 * moves it forward by its index. It then edits the per-lane walkability, traversability and death
 * arrays, adds scenery, hazards and sometimes an enemy, and finishes with ComputeTraversability.
 * Static fields are shared by every Snow slice: CreateFirst records where the section starts, and
 * AddTrooper records the last enemy spawn. The spacing checks rely on indices growing from one
 * call to the next.
 */
using UnityEngine;

public class Snow : Slice
{
	/// <summary>
	/// Inclusive bounds on the rock count given to makeInterior. Callers pass maxRocks + 1 because
	/// Unity's integer Random.Range excludes its upper bound, so 0 to 3 rocks result.
	/// </summary>
	private const int minRocks = 0;
	private const int maxRocks = 3;


	/// <summary>
	/// Window, in slices, after the last spawn or after the start slice within which AddTrooper
	/// holds back enemies.
	/// </summary>
	private const int maxTrooperSpacing = 5;
	/// <summary>
	/// Index of the slice that last received an enemy, shared by all Snow slices; it starts at 0.
	/// </summary>
	private static int lastTrooperIndex;

	/// <summary>
	/// Set by CreateFirst; AddTrooper places no enemy on slices fewer than maxTrooperSpacing past
	/// it.
	/// </summary>
	private static int startIndex = 0;

	/// <summary>
	/// All lanes are traversable and previousTraversability is ignored; it differs from CreateBlank
	/// only in skipping makeExterior.
	/// </summary>
	public static Slice CreateTotalBlank(int index, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice("snow");
		Snow slice = obj.GetComponent<Snow>();
		slice.index = index;
		// Offsets from the prefab's spawn position, so slice n sits n units further along +z;
		// every factory here does the same.
		slice.transform.position += Vector3.forward * index;
		slice.Color();
		slice.SetFullyTraversable();
		slice.ComputeTraversability();

		return slice;
	}

	/// <summary>
	/// An open slice with exterior scenery and no rocks, obstacles or enemies, whatever the
	/// previous slice's lanes were.
	/// </summary>
	public static Slice CreateBlank(int index, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice("snow");
		Snow slice = obj.GetComponent<Snow>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.Color();
		slice.SetFullyTraversable();
		slice.makeExterior(false, true, true, true);
		slice.ComputeTraversability();

		return slice;
	}

	public static Slice CreateRocks(int index, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice("snow");
		Snow slice = obj.GetComponent<Snow>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		// Seeds this slice's lane state from the previous slice before anything is placed, so the
		// span search and rocks below start from it.
		slice.SetTraversability(previousTraversability);
		slice.Color();
		slice.makeExterior(false, true, true, true);

		IndexSpan span = slice.GetFreeIndexSpan(2);
		// Needs a free span of exactly two lanes, then passes a 1-in-3 roll: Random.Range(0, 3)
		// gives 0, 1 or 2.
		if (span.startIndex != -1 && span.width == 2 && Random.Range(0, 3) == 0)
		{
			GameObject special = slice.createSpecialObstacle(span.startIndex, 0, 0, false, false);

			// The obstacle prefab may lack a Colorable, hence the null check; when present it
			// takes the material of the slice's first alternate part.
			Colorable colorable = special.GetComponent<Colorable>();
			if (colorable != null)
			{
				colorable.Color(slice.alternateMaterialParts[0].renderer.material);
			}

			//create pocket thing at second index
			slice.walkability[span.startIndex + 1] = false;
			slice.traversability[span.startIndex + 1] = false;
		}

		// Rocks go in after the two-lane obstacle's lanes are closed.
		slice.makeInterior(Random.Range(minRocks, maxRocks + 1), false, true);

		// Runs before ComputeTraversability, on the lane state left by the rocks and the obstacle.
		slice.AddTrooper();

		slice.ComputeTraversability();

		return slice;
	}

	/// <summary>
	/// Opening slice of the section: it has no hazards, places a landing trigger ten units back and
	/// records startIndex for enemy pacing.
	/// </summary>
	public static Slice CreateFirst(int index, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice("snowFirst");
		Snow slice = obj.GetComponent<Snow>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.Color();
		slice.SetFullyTraversable();
		slice.makeExterior(false, true, true, true);
		// Ten extra exterior rows at offsets -1 through -10, matching the trigger set ten units
		// back below.
		for (int i = 1; i < 11; i++)
		{
			slice.makeFakeExterior(false, true, true, -i);
		}

		GameObject trigger = PrefabFactory.Instance.CreateStarshipTrigger();
		trigger.transform.position += Vector3.forward * (index - 10) + Vector3.up * slice.SurfaceHeight();
		// Unity keeps world position when a parent is assigned, so the offset above survives
		// parenting.
		trigger.transform.parent = slice.transform;
		StarshipTrigger starshipTrigger = trigger.GetComponent<StarshipTrigger>();
		starshipTrigger.eventType = ShipEventType.Landing;
		starshipTrigger.entranceSlice = slice;

		slice.ComputeTraversability();

		// Every renderer in the slice's hierarchy, including the parented trigger, is switched
		// off; the objects remain but are not drawn.
		Renderer[] rends = obj.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in rends)
		{
			rend.enabled = false;
		}

		// For example, CreateFirst at 200 means slices 200 to 204 get no enemy from AddTrooper.
		startIndex = index;

		return slice;
	}

	/// <summary>
	/// Closing slice of the section: nine pairs of fake interior and exterior rows at offsets 1 to
	/// 9, plus a Yeti in lane 4 placed without AddTrooper's pacing.
	/// </summary>
	public static Slice CreateLast(int index, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice("snowLast");
		Snow slice = obj.GetComponent<Snow>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.Color();
		slice.SetFullyTraversable();

		slice.makeExterior(false, true, true, true);
		for (int i = 1; i < 10; i++)
		{
			// Random.Range(i, 11) yields i to 10, so the first argument for row 1 can be anything
			// from 1 to 10, while row 9 gets 9 or 10.
			slice.makeFakeInterior(Random.Range(i, 11), false, false, i);
			slice.makeFakeExterior(false, true, true, i);
		}
		
		slice.ComputeTraversability();

		Yeti.Create(slice, 4);
		
		return slice;
	}

	/// <summary>
	/// Cuts a chasm of one to three lanes into a free span. The floor parts in
	/// alternateMaterialParts are resized and moved around the gap, and the gap lanes become
	/// deadly. It then adds a special obstacle sized by the gap width. The layout has three cases:
	/// the gap at the left edge, at the right edge, or between them.
	/// </summary>
	public static Slice CreateChasm(int index, bool[] previousTraversability)
	{
		GameObject obj = PrefabFactory.Instance.CreateSlice("snowChasm");
		Snow slice = obj.GetComponent<Snow>();
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.Color();
		slice.SetTraversability(previousTraversability);

		// Random.Range(1, 4) asks for a width of 1, 2 or 3.
		IndexSpan span = slice.GetFreeIndexSpan(Random.Range(1, 4));

		// Gap at the left edge: floor part 0 is scaled to the lanes that remain and shifted right
		// by width / 2. With 8 lanes and width 2 the x scale becomes 6/8 and the shift is 1 unit.
		if (span.startIndex == 0)
		{
			Vector3 newScale = slice.alternateMaterialParts[0].localScale;
			newScale.Scale(new Vector3((float)(slice.walkability.Length - span.width) / slice.walkability.Length, 1, 1));
			slice.alternateMaterialParts[0].localScale = newScale;

			slice.alternateMaterialParts[0].position += Vector3.left * span.width * 0.5f + Vector3.right * span.width;

			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				// Death stays true and traversability stays false; only walkability is given back
				// after the calls below.
				slice.death[i] = true;
				slice.traversability[i] = false;
				slice.walkability[i] = false;
			}

			// The gap lanes count as unwalkable during makeInterior, ComputeTraversability and
			// AddTrooper. Moving the restore loop above these calls would change what they see.
			slice.makeInterior(Random.Range(minRocks, maxRocks + 1), false, true);
			slice.ComputeTraversability();

			slice.AddTrooper();

			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				slice.walkability[i] = true;
			}

			// In the edge cases only part 0 remains as floor.
			GameObject.Destroy(slice.alternateMaterialParts[1].gameObject);
		}
		else if (span.startIndex + span.width == slice.walkability.Length)
		{
			Vector3 newScale = slice.alternateMaterialParts[0].localScale;
			newScale.Scale(new Vector3((float)(slice.walkability.Length - span.width) / slice.walkability.Length, 1, 1));
			slice.alternateMaterialParts[0].localScale = newScale;

			slice.alternateMaterialParts[0].position += Vector3.left * span.width * 0.5f;

			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				slice.death[i] = true;
				slice.traversability[i] = false;
				slice.walkability[i] = false;
			}

			slice.makeInterior(Random.Range(minRocks, maxRocks + 1), false, true);
			slice.ComputeTraversability();

			slice.AddTrooper();

			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				slice.walkability[i] = true;
			}

			GameObject.Destroy(slice.alternateMaterialParts[1].gameObject);
		}
		else if (span.startIndex != -1 && span.width != 0)
		{
			Vector3 newScale = slice.alternateMaterialParts[0].localScale;
			newScale.Scale(new Vector3((float)span.startIndex / slice.walkability.Length, 1, 1));
			slice.alternateMaterialParts[0].localScale = newScale;

			slice.alternateMaterialParts[0].position += Vector3.left * (slice.walkability.Length - span.startIndex) * 0.5f;

			newScale = slice.alternateMaterialParts[1].localScale;
			newScale.Scale(new Vector3((float)(slice.walkability.Length - (span.startIndex + span.width)) / slice.walkability.Length, 1, 1));
			slice.alternateMaterialParts[1].localScale = newScale;

			slice.alternateMaterialParts[1].position += Vector3.left * (span.startIndex + span.width) * 0.5f + Vector3.right * (span.startIndex + span.width);

			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				slice.death[i] = true;
				slice.traversability[i] = false;
				slice.walkability[i] = false;
			}

			slice.makeInterior(Random.Range(minRocks, maxRocks + 1), false, true);
			slice.ComputeTraversability();

			slice.AddTrooper();

			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				slice.walkability[i] = true;
			}
		}
		else
		{
			slice.ComputeTraversability();
		}

		GameObject special = null;
		Colorable colorable = null;
		bool leftOrRight = Random.Range(0, 2) == 0;
		bool upOrDown = Random.Range(0, 2) == 0;

		// The obstacle sits on the span's rightmost lane when leftOrRight is true and on its
		// leftmost lane otherwise. Its second argument is the width minus one. Any other width
		// places nothing.
		if (span.startIndex != -1)
		{
			switch (span.width)
			{
				case 1:
					special = slice.createSpecialObstacle(leftOrRight ? span.startIndex + span.width - 1 : span.startIndex, 0, 0, leftOrRight, true);
					colorable = special.GetComponent<Colorable>();
					break;

				case 2:
					special = slice.createSpecialObstacle(leftOrRight ? span.startIndex + span.width - 1 : span.startIndex, 1, 0, leftOrRight, true);
					colorable = special.GetComponent<Colorable>();
					break;

				case 3:
					special = slice.createSpecialObstacle(leftOrRight ? span.startIndex + span.width - 1 : span.startIndex, 2, 0, leftOrRight, true);
					colorable = special.GetComponent<Colorable>();
					break;
			}
		}

		if(upOrDown && special != null)
		{
			// Negating the z scale mirrors the obstacle along the track direction.
			special.transform.localScale = new Vector3(special.transform.localScale.x, special.transform.localScale.y, -special.transform.localScale.z);
		}

		
		if(colorable != null && slice.alternateMaterialParts.Length > 0)
		{
			colorable.Color(slice.alternateMaterialParts[0].renderer.material);
		}


		// Exterior scenery comes last here, after the obstacle, unlike the other factories.
		slice.makeExterior(false, true, true, true);

		return slice;
	}

	/// <summary>
	/// The spawn odds depend on index: 1 in 5 up to 300, 1 in 4 above 300, 1 in 3 above 600 and 1
	/// in 2 above 1000. A roll is needed only within maxTrooperSpacing of the last spawn; beyond
	/// that a spawn is always tried. Example: index 700 after a spawn at 698 spawns with chance
	/// 1/3, and at 705 it always tries. Nothing spawns within 5 slices of startIndex.
	/// </summary>
	private void AddTrooper()
	{
		int chance = 5;
		if ( this.index > 1000 )
		{
			chance = 2;
		}
		else if ( this.index > 600 )
		{
			chance = 3;
		}
		else if ( this.index > 300 )
		{
			chance = 4;
		}

	    if ((Random.Range(0, chance) != 0 && this.index - lastTrooperIndex < maxTrooperSpacing) || this.index - startIndex < maxTrooperSpacing)
		{
			return;
		}


		// The code treats -1 as no open lane; lastTrooperIndex is then left unchanged, so the next
		// slice is not held back by this one.
		int freeIndex = this.GetTraversableIndex(true);
		if (freeIndex == -1)
		{
			Debug.Log("no free index");
			return;
		}

		// One in four spawns is a Yeti; the rest are snow Gunners.
		if(Random.Range(0, 4) == 0)
		{
			Yeti.Create(this, freeIndex);
		}
		else
		{
			Gunner.CreateSnow(this, freeIndex);
		}

		lastTrooperIndex = index;
	}
}
