/*
 * Builds the lava level's slices through static factory methods. Each one asks PrefabFactory for a
 * prefab, moves it forward by its index, colors it, sets which columns can be walked and crossed,
 * adds exterior geometry and then recomputes traversability. StartWalkways and EndWalkways share
 * the static walkways list. Start fills the list with random lanes when it is empty, and End
 * reuses those same lanes before clearing the list. CreateFirst records startIndex, which
 * AddTrooper reads so that no enemies appear in the first five slices after it. CreateChasm cuts a
 * random gap into the floor and resizes the ground pieces so they cover only the columns that
 * remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lava : Slice
{
	/// <summary>
	/// Bounds for the count passed to makeInterior. Callers use maxRocks + 1 because the integer
	/// Random.Range excludes its upper bound, so counts run from 3 to 7 inclusive.
	/// </summary>
	private const int minRocks = 3;
	private const int maxRocks = 7;

	/// <summary>
	/// Lanes shared between StartWalkways and EndWalkways. The list is created lazily by either
	/// method and emptied by EndWalkways.
	/// </summary>
	public static List<Walkway> walkways = null;
	
	/// <summary>
	/// Reset to 0 by StartWalkways.
	/// </summary>
	public static int spacesSinceRobots;
	
	public static Slice StartWalkways(int index, bool[] previousTraversability, bool noPipes = false)
	{
		if (walkways == null)
		{
			walkways = new List<Walkway>();
		}
		
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("lavaBorderStart");
		Lava slice = sliceObject.GetComponent<Lava>();
		
		// Lanes are rolled only when the list is empty. A second StartWalkways before any
		// EndWalkways therefore reuses the existing lanes.
		if (walkways.Count == 0)
		{
			// The integer Random.Range excludes its upper bound, so this always yields 2 lanes.
			int numWalkways = Random.Range (2, 3);
			for (int i = 0; i < numWalkways; i++)
			{
				// Lane columns run from 1 to Length - 2, which keeps them off both outer columns.
				// Two lanes can draw the same column, and then only one column is marked.
				int walkwayIndex = Random.Range(1, slice.walkability.Length - 1);
				// Lengths run from 3 to 5.
				int walkwayLength = Random.Range(3, 6);
				
				walkways.Add (new Walkway(walkwayIndex, walkwayLength));
			}
		}
		
		slice.index = index;
		
		// Slice n ends up n units further along z than the prefab's spawn position.
		slice.transform.position += Vector3.forward * index;
		
		// True for every column that has no lane. Lane columns are set to false below, so a
		// duplicate lane index simply writes false twice.
		bool[] noWalkway = new bool[slice.walkability.Length];
		for (int i = 0; i < noWalkway.Length; i++)
		{
			noWalkway[i] = true;
		}
		
		foreach (Walkway walkway in walkways)
		{
			noWalkway[walkway.index] = false;
		}
		
		for (int i = 0; i < slice.walkability.Length; i++)
		{
			// Both branches make the column walkable and traversable; only the obstacle kind
			// differs. Lane columns get kind 1 and all other columns get kind 0. Passing noPipes
			// forces kind 0 on every column.
			if (noWalkway[i] || noPipes)
			{
				slice.createSpecialObstacle(i, 0, 0);
				slice.SetWalkability(i, true);
				slice.traversability[i] = true;
			}
			else
			{
				slice.createSpecialObstacle(i, 1, 0);
				slice.SetWalkability(i, true);
				slice.traversability[i] = true;
			}
		}
		slice.makeFencing(FencingType.Interior, true, null, true);
		slice.Color();
		slice.makeExterior(false);
		
		// Traversability is recomputed only after every column, fence and exterior piece is in
		// place.
		slice.ComputeTraversability();
		
		spacesSinceRobots = 0;
		
		return slice;
	}
	
	/// <summary>
	/// Mirrors StartWalkways on the "lavaBorderEnd" prefab, but never rolls lanes. It places kind-1
	/// obstacles on the lanes left in the shared list and then clears that list, so the next
	/// StartWalkways rolls fresh lanes. If the list is empty, every column gets kind 0.
	/// </summary>
	public static Slice EndWalkways(int index, bool[] previousTraversability, bool noPipes = false)
	{
		if (walkways == null)
		{
			walkways = new List<Walkway>();
		}
		
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("lavaBorderEnd");
		Lava slice = sliceObject.GetComponent<Lava>();
		
		slice.index = index;
		
		slice.transform.position += Vector3.forward * index;
		
		bool[] noWalkway = new bool[slice.walkability.Length];
		for (int i = 0; i < noWalkway.Length; i++)
		{
			noWalkway[i] = true;
		}
		
		foreach (Walkway walkway in walkways)
		{
			noWalkway[walkway.index] = false;
		}
		
		for (int i = 0; i < slice.walkability.Length; i++)
		{
			if (noWalkway[i] || noPipes)
			{
				slice.createSpecialObstacle(i, 0, 0);
				slice.SetWalkability(i, true);
				slice.traversability[i] = true;
			}
			else
			{
				slice.createSpecialObstacle(i, 1, 0);
				slice.SetWalkability(i, true);
				slice.traversability[i] = true;
			}
		}
		slice.makeFencing(FencingType.Interior, true, null, true);
		slice.Color();
		slice.makeExterior(false);
		
		slice.ComputeTraversability();
		
		walkways.Clear();
		
		return slice;
	}
	
	/// <summary>
	/// Builds a plain, fully traversable lava slice with exterior geometry and no interior.
	/// AddTrooper may place an enemy on it.
	/// </summary>
	public static Slice CreateBlank(int index, bool[] previousTraversability)
	{	
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("lava");
		Lava slice = sliceObject.GetComponent<Lava>();
		
		slice.index = index;
		
		slice.transform.position += Vector3.forward * index;
		
		slice.Color();
		
		slice.SetFullyTraversable();
		
		slice.makeExterior(false);
		slice.AddTrooper();
		
		slice.ComputeTraversability();
		
		return slice;
	}

    /// <summary>
    /// Builds the opening slice: an exterior plus ten fake exterior rows at offsets -1 to -10, and
    /// a landing starship trigger. All of its renderers are hidden, and its index is recorded in
    /// startIndex.
    /// </summary>
    public static Slice CreateFirst(int index, bool[] previousTraversability)
    {
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("lavaFirst");
		Lava slice = sliceObject.GetComponent<Lava>();
		
		slice.index = index;
		
		slice.transform.position += Vector3.forward * index;
		
		slice.Color();
		
		slice.SetFullyTraversable();
		
		slice.makeExterior(false, true, true, true);
		for (int i = 1; i < 11; i++)
        {
			slice.makeFakeExterior(false, true, true, -i);
        }
		
		GameObject starshipTrigger = PrefabFactory.Instance.CreateStarshipTrigger();
		// The trigger sits 10 units behind the slice, at the slice's surface height. For index 40
		// it moves forward by 30 and up by SurfaceHeight().
		starshipTrigger.transform.position += Vector3.forward * (index - 10) + Vector3.up * slice.SurfaceHeight();
		starshipTrigger.transform.parent = slice.transform;
		StarshipTrigger trigger = starshipTrigger.GetComponent<StarshipTrigger>();
		trigger.eventType = ShipEventType.Landing;
		trigger.entranceSlice = slice;
		
		slice.ComputeTraversability();

		// This runs after the trigger has been parented to the slice, so any renderers on the
		// trigger are hidden as well.
		foreach (Renderer renderer in sliceObject.GetComponentsInChildren<Renderer>())
		{
			renderer.enabled = false;
		}

        startIndex = index;

        return slice;
    }
    /// <summary>
    /// Index of the most recent CreateFirst slice. It stays 0 until that method has run.
    /// </summary>
    private static int startIndex;

    public static Slice CreateLast(int index, bool[] previousTraversability)
    {
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("lavaLast");
		Lava slice = sliceObject.GetComponent<Lava>();
		
		slice.index = index;
		
		slice.transform.position += Vector3.forward * index;
		
		slice.Color();
		
		slice.SetFullyTraversable();
		
		slice.makeExterior(false);
		// Adds nine rows at offsets 1 to 9. Each row's interior count is drawn from i to 10
		// inclusive, so row 1 may get 1 to 10 and row 9 gets 9 or 10.
		for (int i = 1; i < 10; i++)
		{
			slice.makeFakeInterior(Random.Range(i, 11), false, false, i);
			slice.makeFakeExterior(false, true, true, i);
		}
		
		slice.ComputeTraversability();
		
		return slice;
	}
	
	/// <summary>
	/// Starts from the previous slice's traversability. Two times in three it picks a span of width
	/// 1 to 3 as the gap; otherwise it has no span. The gap then falls into one of three cases:
	/// touching the left edge, touching the right edge, or in the middle. Each case resizes the
	/// ground pieces, fills rocks around the gap and may bridge the gap with an obstacle.
	/// </summary>
	public static Slice CreateChasm(int index, bool[] previousTraversability)
	{	
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("lavaChasm");
		Lava slice = sliceObject.GetComponent<Lava>();

        slice.index = index;

        slice.transform.position += Vector3.forward * index;

        slice.Color();
		
		slice.SetTraversability(previousTraversability);
		
		IndexSpan span;
		
		// backExit is false here, so only the non-backExit branches below run.
		bool backExit = false;
		
		if (Random.Range(0, 3) != 0)
		{
			if (backExit)
			{
				span = slice.GetTraversableIndexSpan(Random.Range(1, 4));
				
				if (span.startIndex < 6)
				{
					span.width = Random.Range(2, 4);
				}
			}
			else
			{
				span = slice.GetPartiallyTraversableIndexSpan(Random.Range(1, 4));
			}
		}
		else
		{
				// A startIndex of -1 with width 0 fails all three span tests below, so the slice
				// falls through to the plain rock fill.
				span.width = 0;
				span.startIndex = -1;
		}
		
		// Gap at the left edge. With Length 10 and width 3, part 0 is scaled to 0.7 and moved 1.5
		// left and 3 right, a net 1.5 to the right, so it covers columns 3 to 9.
		if (span.startIndex == 0)
		{
			Vector3 newLocalScale = slice.alternateMaterialParts[0].localScale;
			newLocalScale.Scale (new Vector3((float)(slice.walkability.Length - span.width) / (float)slice.walkability.Length, 1, 1));
			slice.alternateMaterialParts[0].localScale = newLocalScale;
			
			slice.alternateMaterialParts[0].position += Vector3.left * span.width * 0.5f + Vector3.right * span.width;
			
			// The gap columns are unwalkable only while makeInterior runs, so rocks are not placed
			// there. They are made walkable again straight after.
			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				slice.walkability[i] = false;
			}
			
			if (backExit)
			{
				for (int i = 0; i < slice.walkability.Length; i++)
				{
					if (i < span.startIndex || i >= span.startIndex + span.width)
					{
						slice.traversability[i] = false;
					}
				}
				
				slice.makeInterior(10);
			}
			else
			{
				slice.makeInterior(Random.Range(minRocks, maxRocks + 1));
			}
				
			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				slice.walkability[i] = true;
			}
			
			slice.ComputeTraversability();
			
			// With the gap at an edge a single ground piece remains, so the second piece is
			// removed.
			Destroy (slice.alternateMaterialParts[1].gameObject);
		}
		else if (span.startIndex + span.width == slice.walkability.Length)
		{
			Vector3 newLocalScale = slice.alternateMaterialParts[0].localScale;
			newLocalScale.Scale (new Vector3((float)(slice.walkability.Length - span.width) / (float)slice.walkability.Length, 1, 1));
			slice.alternateMaterialParts[0].localScale = newLocalScale;
			
			slice.alternateMaterialParts[0].position += Vector3.left * span.width * 0.5f;
			
			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				slice.walkability[i] = false;
			}
			
			if (backExit)
			{
				for (int i = 0; i < slice.walkability.Length; i++)
				{
					if (i < span.startIndex || i >= span.startIndex + span.width)
					{
						slice.traversability[i] = false;
					}
				}
				
				slice.makeInterior(10);
			}
			else
			{
				slice.makeInterior(Random.Range(minRocks, maxRocks + 1));
			}
			
			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				slice.walkability[i] = true;
			}
			
			slice.ComputeTraversability();
			
			Destroy (slice.alternateMaterialParts[1].gameObject);
		}
		else if (span.startIndex != -1 && span.width != 0)
		{
			Vector3 newLocalScale = slice.alternateMaterialParts[0].localScale;
			newLocalScale.Scale (new Vector3((float)span.startIndex / (float)slice.walkability.Length, 1, 1));
			slice.alternateMaterialParts[0].localScale = newLocalScale;
			
			slice.alternateMaterialParts[0].position += Vector3.left * (slice.walkability.Length - span.startIndex) * 0.5f;
			
			newLocalScale = slice.alternateMaterialParts[1].localScale;
			newLocalScale.Scale (new Vector3((float)(slice.walkability.Length - (span.startIndex + span.width)) / (float)slice.walkability.Length, 1, 1));
			slice.alternateMaterialParts[1].localScale = newLocalScale;
			
			slice.alternateMaterialParts[1].position += Vector3.left * (span.startIndex + span.width) * 0.5f + Vector3.right * (span.startIndex + span.width);
			
			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				slice.walkability[i] = false;
			}
			
			if (backExit)
			{
				for (int i = 0; i < slice.walkability.Length; i++)
				{
					if (i < span.startIndex || i >= span.startIndex + span.width)
					{
						slice.traversability[i] = false;
					}
				}
				
				slice.makeInterior(10);
			}
			else
			{
				slice.makeInterior(Random.Range(minRocks, maxRocks + 1));
			}
			
			for (int i = span.startIndex; i < span.startIndex + span.width; i++)
			{
				slice.walkability[i] = true;
			}
			
			slice.ComputeTraversability();
		}
		else
		{
			slice.makeInterior(Random.Range (minRocks, maxRocks + 1));
			slice.ComputeTraversability();
		}


		GameObject obstacle = null;
		Colorable colorable = null;
		
		// dockSide chooses which end of the gap the obstacle attaches to: true uses the last gap
		// column and false uses the first. The obstacle kind equals width - 1.
		bool dockSide = Random.Range (0, 2) == 0;
		bool flip = Random.Range(0, 2) == 0;
		
		if (span.startIndex != -1)
		{
			// Only widths 1 to 3 produce an obstacle; any other width leaves obstacle null.
			switch(span.width)
			{
			case 1:
				obstacle = slice.createSpecialObstacle(dockSide ? span.startIndex + span.width - 1 : span.startIndex, 0, 0, dockSide, true);
				
				colorable = obstacle.GetComponent<Colorable>();
				break;
			case 2:
				obstacle = slice.createSpecialObstacle(dockSide ? span.startIndex + span.width - 1 : span.startIndex, 1, 0, dockSide, true);
				
				colorable = obstacle.GetComponent<Colorable>();
				break;
			case 3:
				obstacle = slice.createSpecialObstacle(dockSide ? span.startIndex + span.width - 1 : span.startIndex, 2, 0, dockSide, true);
				
				colorable = obstacle.GetComponent<Colorable>();
				break;
			}
		}
		
		if (flip && obstacle != null)
		{
			// Negating the local z scale mirrors the obstacle front to back.
			obstacle.transform.localScale = new Vector3(obstacle.transform.localScale.x, obstacle.transform.localScale.y, -obstacle.transform.localScale.z);
		}
		
		if (colorable != null && slice.alternateMaterialParts.Length > 0)
		{
			// Gives the obstacle the same material as the first ground piece.
			colorable.Color(slice.alternateMaterialParts[0].renderer.material);
		}
		
		slice.AddTrooper();
		
		
		slice.makeExterior(false, true, true, true);
		
		return slice;
	}
	
	/// <summary>
	/// Returns without spawning two times in three, or when the slice is fewer than 5 slices past
	/// startIndex. Otherwise it places one enemy on a traversable column, with a Gunner one time in
	/// four and a red Melee the rest of the time. A column index of -1 means no column was free.
	/// </summary>
	private void AddTrooper()
	{
		if (Random.Range(0, 3) != 0 || index - startIndex < 5)
		{
			return;
		}
		
		int traversableIndex = GetTraversableIndex(true);

        if (traversableIndex == -1)
        {
            Debug.Log("no free index");
            return;
        }

		Debug.Log ("gunner");
		
		if (Random.Range(0, 4) == 0)
		{
			Gunner.Create(this, traversableIndex);
		}
		else
		{
			Melee.CreateRed(this, traversableIndex);
		}
	}
}
