/*
 * Builds the hand-made tutorial track one slice at a time. Each static factory spawns a named
 * slice prefab through PrefabFactory, moves it forward by its index along z and colours it. It
 * then sets which columns are walkable or traversable and places fences, tutorial triggers or
 * enemies. Several factories only forward to another one, and CreateCenterPath dispatches on the
 * sign of the index, so the slices at and before index 0 come from CreateFirst and CreatePre.
 * Trigger prefabs are taken from the triggers array by fixed index and parented to their slice.
 */
using UnityEngine;

public class Tutorial : Slice {
	private const int firstPathX = 7;
	private const int centerPathX = 5;
	private const int secondPathX = 4;
 
	/// <summary>
	/// The bounds are equal, and Random.Range with int arguments excludes its upper bound, so
	/// Random.Range(10, 11) always yields 10 interior obstacles.
	/// </summary>
	private const int minObstacles = 10;
	private const int maxObstacles = 10;

	/// <summary>
	/// Factories pick trigger prefabs by fixed index: 1 in CreateFirstKink, 2 in CreateSecondPath
	/// and CreateFirstPathPistol, 3 and 4 in CreateSecondKink, and 5 in CreateSecondPathExit. The
	/// array must hold at least six entries, or those factories throw.
	/// </summary>
	public Object[] triggers;

	/// <summary>
	/// Carries over the previous slice's traversability and opens columns 3 to 5 before calling
	/// ComputeTraversability, so the forced columns are in place when the recompute runs.
	/// </summary>
	public static Slice CreateBlank(int index, bool[] previousTraversability)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		// Each slice sits one unit further along z per index, so index 3 moves the prefab by (0,
		// 0, 3).
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();

		newSlice.SetTraversability(previousTraversability);
		newSlice.traversability[4] = true;
		newSlice.traversability[5] = true;
		newSlice.traversability[3] = true;
		newSlice.ComputeTraversability();

		newSlice.makeExterior(false, true, true, false);

		return newSlice;
	}

	public static Slice CreateFirst(int index)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorialFirst");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();

		for (int x = 0; x < newSlice.walkability.Length; x++)
		{
			newSlice.walkability[x] = (x >= 4) && (x <= 5);
		}

		// The player is shifted whenever this slice is built. That happens on every call to
		// CreateFirst, and on every call to CreateCenterPath or CreateFirstKinkPre with index 0.
		MainPlayer.Instance.ShiftRightForTutorial();

		return newSlice;
	}

	public static Slice CreatePre(int index)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorialPre");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();
		
		for (int x = 0; x < newSlice.walkability.Length; x++)
		{
			// The lower bound depends on the index. Index -5 gives walkable columns 1 to 5, while
			// index -3 or -2 gives only columns 4 and 5.
			newSlice.walkability[x] = (x >= (index < -3 ? 1 : 4)) && (x <= 5);
		}

		// Only slice -2 gets the special obstacle, placed at column 2, which this slice's
		// walkability leaves closed.
		if (index == -2)
			newSlice.createSpecialObstacle(2, 0, 0, false, true);

		return newSlice;
	}

	public static Slice CreateCenterPath(int index)
	{
		// Callers can use this for the whole start of the track. Index 0 and negative indices go
		// to the opening builders, and only positive indices get a slice with just column 5
		// walkable.
		if (index == 0)
			return CreateFirst(index);
		if (index < 0)
			return CreatePre(index);

		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial6");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();
		
		for (int x = 0; x < newSlice.walkability.Length; x++)
		{
			newSlice.walkability[x] = (x == 5);
		}

		return newSlice;
	}

	public static Slice CreateSecondPathExit(int index)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();

		// Column 4 is the only column that gets no fence call. It is the column marked traversable
		// and the one that receives trigger 5.
		for (int x = 0; x < 3; x++)
			newSlice.createFenceObstacle(x, 0, 0);

		newSlice.createFenceObstacle(3, 1, 0);
		newSlice.createFenceObstacle(5, 4, 0);

		newSlice.traversability[4] = true;

		for (int x = 5; x < newSlice.walkability.Length; x++)
			newSlice.createFenceObstacle(x, 0, 0);
		
		// The world position is set before parenting, so the trigger keeps x = 4, the slice's
		// surface height and z = index, then moves with the slice as its child.
		GameObject trigger = Instantiate(newSlice.triggers[5]) as GameObject;
		trigger.transform.position = new Vector3(4, newSlice.SurfaceHeight(), index);
		trigger.transform.parent = newSlice.transform;

		newSlice.makeExterior(false, true, true, false);

		return newSlice;
	}

	public static Slice CreateSecondPath(int index)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial8");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();
		
		for (int x = 0; x < newSlice.walkability.Length; x++)
		{
			newSlice.walkability[x] = (x == 7);
		}

		GameObject trigger = Instantiate(newSlice.triggers[2]) as GameObject;
		trigger.transform.position = new Vector3(7, newSlice.SurfaceHeight(), index);
		trigger.transform.parent = newSlice.transform;

		return newSlice;
	}

	public static Slice CreateSecondPathBlockage(int index)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial4");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();
		
		for (int x = 0; x < newSlice.walkability.Length; x++)
		{
			// This is the same layout as CreateSecondKinkPost: only column 3 is walkable.
			newSlice.walkability[x] = (x == 3);
		}


		return newSlice;
	}

	public static Slice CreateSecondPathZombie(int index)
	{
		return CreateSecondKinkPost(index);
	}

	public static Slice CreateFirstKinkPre(int index)
	{
		// Forwards to CreateCenterPath, so an index of 0 or below still yields the opening slices.
		return CreateCenterPath(index);
	}

	public static Slice CreateFirstKink(int index)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial6to8");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();

		for (int x = 0; x < newSlice.walkability.Length; x++)
		{
			newSlice.walkability[x] = (x >= 5) && (x <= 7);
		}

		GameObject trigger = Instantiate(newSlice.triggers[1]) as GameObject;
		trigger.transform.position = new Vector3(5, newSlice.SurfaceHeight(), index);
		trigger.transform.parent = newSlice.transform;

		return newSlice;
	}

	public static Slice CreateFirstKinkPost(int index)
	{
		return CreateSecondPath(index);
	}

	public static Slice CreateSecondKinkPre(int index)
	{
		return CreateSecondPath(index);
	}

	public static Slice CreateSecondKink(int index)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial8to4");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();

		for (int x = 0; x < newSlice.walkability.Length; x++)
		{
			// Columns 3 to 7 are open, bridging column 7 of CreateSecondPath, used for
			// CreateSecondKinkPre, and column 3 of CreateSecondKinkPost. Trigger 3 sits at column
			// 7 and trigger 4 at column 4.
			newSlice.walkability[x] = (x >= 3) && (x <= 7);
		}

		GameObject trigger = Instantiate(newSlice.triggers[3]) as GameObject;
		trigger.transform.position = new Vector3(7, newSlice.SurfaceHeight(), index);
		trigger.transform.parent = newSlice.transform;

		trigger = Instantiate(newSlice.triggers[4]) as GameObject;
		trigger.transform.position = new Vector3(4, newSlice.SurfaceHeight(), index);
		trigger.transform.parent = newSlice.transform;

		// Places two gunners at columns 7 and 3 and marks each as a tutorial enemy. The variable
		// is reused for the second one.
		Enemy zomb = Gunner.Create(newSlice, 7);
		zomb.MakeTutorialEnemy();
		zomb = Gunner.Create(newSlice, 3);
		zomb.MakeTutorialEnemy();

		return newSlice;
	}

	public static Slice CreateSecondKinkPost(int index)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial4");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();
		
		for (int x = 0; x < newSlice.walkability.Length; x++)
		{
			newSlice.walkability[x] = (x == 3);
		}

		return newSlice;
	}
	
	public static Slice CreateFirstPath(int index)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();

		// Fences at columns 6 and 8 bracket column 7, which is marked traversable before
		// makeInterior adds its 10 obstacles.
		newSlice.createFenceObstacle(6, 0, 1);

		newSlice.createFenceObstacle(8, 0, 1);

		newSlice.traversability[7] = true;

		newSlice.makeInterior(Random.Range(minObstacles, maxObstacles + 1), false, false);

		newSlice.makeExterior(false, true, true, false);

		return newSlice;
	}

	public static Slice CreateFirstPathPistol(int index)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();

		newSlice.createFenceObstacle(6, 0, 1);

		newSlice.createFenceObstacle(8, 0, 1);

		// Same layout as CreateFirstPath, plus trigger 2 placed at column 7.
		GameObject pistol = Instantiate(newSlice.triggers[2]) as GameObject;
		pistol.transform.position = new Vector3(7, newSlice.SurfaceHeight(), index);
		pistol.transform.parent = newSlice.transform;

		newSlice.traversability[7] = true;

		newSlice.makeInterior(Random.Range(minObstacles, maxObstacles + 1), false, false);

		newSlice.makeExterior(false, true, true, false);

		return newSlice;
	}

	public static Slice CreateSparse(int index, bool[] previousTraversability)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();

		newSlice.SetTraversability(previousTraversability);

		// Uses two interior obstacles instead of ten. Traversability is recomputed only after they
		// are placed.
		newSlice.makeInterior(2, false, false);

		newSlice.ComputeTraversability();

		newSlice.makeExterior(false, true, true, false);

		return newSlice;
	}

	public static Slice CreateSparseZombies(int index, bool[] previousTraversability)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("tutorial");
		Tutorial newSlice = sliceObject.GetComponent<Tutorial>();
		newSlice.index = index;
		newSlice.transform.position += Vector3.forward * index;

		newSlice.Color();

		newSlice.SetTraversability(previousTraversability);

		// Adds one zombie at a random column. The int form of Random.Range excludes its upper
		// bound, so the column stays within 0 to walkability.Length - 1.
		newSlice.AddZombie(Random.Range(0, newSlice.walkability.Length));

		newSlice.ComputeTraversability();

		newSlice.makeExterior(false, true, true, false);

		return newSlice;
	}
}
