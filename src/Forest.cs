/*
 * Builds forest slices through PrefabFactory, each offset along z by its index. Static fields
 * carry state from slice to slice. CreateFirst records the section's start index and clears the
 * walker flag, AddTrooper remembers the last slice that got a trooper, and AddWalker allows one
 * walker per section. Enemies are added only after ComputeTraversability has run on the finished
 * slice.
 */
using UnityEngine;

public class Forest : Slice 
{
	private static int startIndex = 0;
	private static int lastTrooperIndex;
	
	public static bool sectionHasWalker = false;
	public static Slice CreateTrees(int index, bool[] previousTraversability)
	{
		GameObject sliceObj = PrefabFactory.Instance.CreateSlice("forest");
		Forest slice = sliceObj.GetComponent<Forest>();
		
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.Color();
		slice.SetTraversability(previousTraversability);
		// Random.Range with ints excludes the upper bound, so the interior size is 3 to 5.
		slice.makeInterior(Random.Range(3, 6));
		slice.makeExterior();
		slice.ComputeTraversability();
		slice.AddTrooper();
		slice.AddWalker();
		return slice;
	}

	public static Slice CreateBlank(int index, bool[] previousTraversability)
	{
		GameObject sliceObj = PrefabFactory.Instance.CreateSlice("forest");
		Forest slice = sliceObj.GetComponent<Forest>();
		
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.Color();
		slice.SetFullyTraversable();
		slice.makeExterior();
		slice.ComputeTraversability();
		slice.AddTrooper();
		return slice;
	}

	public static Slice CreateFirst(int index, bool[] previousTraversability)
	{
		sectionHasWalker = false;
		GameObject sliceObj = PrefabFactory.Instance.CreateSlice("forestFirst");
		Forest slice = sliceObj.GetComponent<Forest>();
		
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.Color();
		slice.SetFullyTraversable();
		slice.makeExterior(false, true, true, true);

		// Fake exteriors are laid at offsets -1 to -10, covering the ten units behind the slice
		// where the landing trigger is placed.
		for (int i = 1; i <= 10; i++)
		{
			slice.makeFakeExterior(false, true, true, -i); // first section doesn't need fake interior
		}

		GameObject starshipTrigger = PrefabFactory.Instance.CreateStarshipTrigger();
		starshipTrigger.transform.position += Vector3.forward * (index - 10) + Vector3.up * slice.SurfaceHeight();
		starshipTrigger.transform.parent = slice.transform;
		StarshipTrigger trigger = starshipTrigger.GetComponent<StarshipTrigger>();
		trigger.eventType = ShipEventType.Landing;
		trigger.entranceSlice = slice;

		slice.ComputeTraversability();

		// Every renderer under the first slice is switched off, so this slice is not drawn.
		Renderer[] renderers = sliceObj.GetComponentsInChildren<Renderer>();

		foreach(Renderer r in renderers) 
			r.enabled = false;

		startIndex = index;

		return slice;
	}
	
	public static Slice CreateLast(int index, bool[] previousTraversability)
	{
		GameObject sliceObj = PrefabFactory.Instance.CreateSlice("forestLast");
		Forest slice = sliceObj.GetComponent<Forest>();
		
		slice.index = index;
		slice.transform.position += Vector3.forward * index;
		slice.Color();
		slice.SetFullyTraversable();
		slice.makeExterior();

		for (int i = 1; i < 10; i++)
		{
			// The upper bound 11 is exclusive, so the fake interior size runs from i to 10.
			slice.makeFakeInterior(Random.Range(i, 11), false, false, i);
			slice.makeFakeExterior(false, true, true, i);
		}

		slice.ComputeTraversability();
		slice.AddWalker(true);

		return slice;
	}
	
	private void AddWalker(bool force = false)
	{
		// Skipped if the section already has a walker. Unless forced, a walker also needs a
		// 1-in-10 roll and at least 8 slices since the start.
		if (sectionHasWalker == true || (!force && (Random.Range(0, 10) != 0 || index - startIndex < 8)))
		{
			return;
		}
		
		Walker.Create(this, Random.Range(0,10));
		sectionHasWalker = true;
	}
	
	private void AddTrooper()
	{
		int delaySpace = 7;
		if (index > 250) delaySpace = 5;
		if (index > 600) delaySpace = 3;

		// No trooper appears within 5 slices of the start. Past that, a slice closer than
		// delaySpace to the last trooper still gets one on a 1-in-3 roll. For example, at index
		// 300 with the last trooper at 297, the gap of 3 is under 5.
		if ((Random.Range(0, 3) != 0 && index - lastTrooperIndex < delaySpace) || index - startIndex < 5)
		{
			return;
		}

		int enemyIndex = GetTraversableIndex(true);
		if (enemyIndex == -1)
		{
			return;
		}

		if (Random.Range(0, 2) == 0)
		{
			Gunner.Create(this, enemyIndex);
		} 
		else
		{
			Melee.CreateRed(this, enemyIndex);
		}
		
		// Only slices that actually receive an enemy reset the spacing count.
		lastTrooperIndex = index;
	}
}
