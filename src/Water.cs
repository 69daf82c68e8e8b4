/*
 * Builds a stream slice whose flow direction and speed depend on the previous slice's open columns
 * and on the last stream built. That last stream is remembered in static fields shared by all
 * calls. The direction points toward the side where the open columns lie. When they span both
 * halves, it is chosen at random, and it is forced to flip once numSameDir reaches 2.
 * Same-direction streams in a row are pushed at least 0.45 apart in speed, and the traversability
 * is then rewritten around the first open column met in the flow direction.
 */
using UnityEngine;

/// <summary>
/// Repersents a forest stream, where logs flow downstream.
/// </summary>
public class Water : Liquid {
	private const float minSpeedDiff = 0.45f;
	private const float minSpeed = 1.0f;
	private const float maxSpeed = 2.0f;
	private const int maxSameDir = 2;

	private static bool lastDir = false;
	private static float lastSpeed = 0;
	public static int numSameDir = 0;

	public static Slice Create(int index, bool direction, bool[] previousTraversability)
	{
		Forest.sectionHasWalker = false;
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("forestStream");
		Water newSlice = sliceObject.GetComponent<Water>();
		newSlice.CopyTraversability(previousTraversability);
		newSlice.index = index;
		newSlice.speed = Random.Range(minSpeed, maxSpeed);
		newSlice.direction = lastDir;

		// Make sure it's facing towards the path the player is moving along
		int left = newSlice.traversability.Length - 1;
		// Start left at the last column and right at 0 so the min/max scan finds the extremes.
		// With no open column, left stays at Length - 1 and the first branch below picks false.
		int right = 0;
		for (int x = 0; x < newSlice.traversability.Length; x++)
		{
			if (newSlice.traversability[x])
			{
				left = Mathf.Min(left, x);
				right = Mathf.Max(right, x);
			}
		}
		// Example with 10 columns: open columns 6 to 8 give left 6 >= 5, so direction is false.
		// Open columns 1 to 3 give right 3 < 5, so direction is true. Open columns 3 to 7 span
		// both halves and fall to the else branch.
		if (left >= newSlice.traversability.Length/2)
			newSlice.direction = false;
		else if (right < newSlice.traversability.Length/2)
			newSlice.direction = true;
		else
		{
			// Try to keep the lane switches as infrequent as possible
			if (numSameDir >= maxSameDir)
			{
				newSlice.direction = !lastDir;
				numSameDir = 0;
			}
			else
				newSlice.direction = (Random.Range(0, 2) == 0);
		}

		if (newSlice.direction == lastDir)
		{
			float speedDiff = Mathf.Abs(newSlice.speed - lastSpeed);

			// Ensure there is a decent speed difference between the two streams, so it's not choppy
			if (speedDiff < minSpeedDiff)
			{
				// Example: a last speed of 1.8 and a new speed of 1.6 differ by 0.2. Since 2.25 is
				// not below maxSpeed, the speed becomes 1.35, and if neither shift fits, the
				// random speed is kept.
				if (lastSpeed + minSpeedDiff < maxSpeed)
					newSlice.speed = lastSpeed + minSpeedDiff;
				else if (lastSpeed - minSpeedDiff >= minSpeed)
					newSlice.speed = lastSpeed - minSpeedDiff;
			}
		}

		newSlice.transform.position += Vector3.forward * index;

		// Direction true scans from column 0: the first open column is closed and every later
		// column is opened, so [F,T,T,F,F] becomes [F,F,T,T,T]. Direction false does the same
		// starting from the last column.
		if (newSlice.direction)
		{
			bool isWall = false;
			for (int x = 0; x < newSlice.traversability.Length; x++)
			{
				if (newSlice.traversability[x] && !isWall)
				{
					isWall = true;
					newSlice.traversability[x] = false;
				}
				else if (isWall)
				{
					newSlice.traversability[x] = true;
				}
			}
		}
		else
		{
			bool isWall = false;
			for (int x = newSlice.traversability.Length-1; x >= 0; x--)
			{
				if (newSlice.traversability[x] && !isWall)
				{
					isWall = true;
					newSlice.traversability[x] = false;
				}
				else if (isWall)
				{
					newSlice.traversability[x] = true;
				}
			}
		}

		// Recorded after the rewrite so the next call compares against this stream. numSameDir
		// counts consecutive same-direction streams and resets on any change.
		lastSpeed = newSlice.speed;
		if (lastDir == newSlice.direction)
			numSameDir++;
		else
			numSameDir = 0;
		lastDir = newSlice.direction;

		return newSlice;
	}

	/// <summary>
	/// Floaters on this stream are logs. Speed, length and the previous floater are passed straight
	/// to Log.Create.
	/// </summary>
	protected override Floater MakeNewFloater(float speed, int length, Floater lastFloater)
	{
		return Log.Create(this, speed, length, lastFloater);
	}
}
