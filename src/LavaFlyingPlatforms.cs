/*
 * Builds a lava slice whose platforms drift sideways. Each slice chooses a direction and speed
 * while consulting static state carried over from the previous call (lastSpeed, lastDir,
 * numSameDir), so that neighbouring slices differ. Platforms are spawned by the inherited Liquid
 * loop, which calls MakeNewFloater.
 */
using UnityEngine;

public class LavaFlyingPlatforms : Liquid
{
	private static float lastSpeed = 0;
	
	private const float minSpeedDiff = 0.45f;
	
	private const float minSpeed = 1;
	private const float maxSpeed = 2;
	
	/// <summary>
	/// The direction is forced to flip once numSameDir reaches this count, unless reachability
	/// forces a direction first.
	/// </summary>
	private const int maxSameDir = 2;
	private static bool lastDir = false;
	public static int numSameDir = 0;
	
	public static Slice Create(int index, bool direction, bool[] previousTraversability)
	{
		GameObject sliceObject = PrefabFactory.Instance.CreateSlice("lavaFlyingPlatforms");
		LavaFlyingPlatforms slice = sliceObject.GetComponent<LavaFlyingPlatforms>();
		
		slice.CopyTraversability(previousTraversability);
		
		slice.index = index;
		
		slice.speed = Random.Range(minSpeed, maxSpeed);
		slice.direction = lastDir;
		
		// Finds the lowest and highest traversable columns. If no column is traversable, minX
		// stays at Length - 1, so the first test below picks direction false.
		int minX = slice.traversability.Length - 1;
		int maxX = 0;
		for (int i = 0; i < slice.traversability.Length; i++)
		{
			if (slice.traversability[i])
			{
				minX = Mathf.Min (minX, i);
				maxX = Mathf.Max (maxX, i);
			}
		}
		
		// If only the right half is reachable the slice is set to move left.
		if (minX >= slice.traversability.Length / 2)
		{
			slice.direction = false;
		}
		else if (maxX < slice.traversability.Length / 2)
		{
			slice.direction = true;
		}
		else if (numSameDir >= maxSameDir)
		{
			// After two repeats of the same direction the slice flips and the counter restarts at
			// 0.
			slice.direction = !lastDir;
			numSameDir = 0;
		}
		else
		{
			slice.direction = Random.Range(0, 2) == 0;
		}
		
		// Keeps same-direction neighbours at least 0.45 apart in speed. For example, with
		// lastSpeed 1.7 and a new speed of 1.5, 2.15 is not below 2, so the speed becomes 1.25. If
		// neither adjustment fits the range, the drawn speed is kept.
		if (slice.direction == lastDir)
		{
			float speedDiff = Mathf.Abs(slice.speed - lastSpeed);
			
			if (speedDiff < minSpeedDiff)
			{
				if (lastSpeed + minSpeedDiff < maxSpeed)
				{
					slice.speed = lastSpeed + minSpeedDiff;
				}
				else if (lastSpeed - minSpeedDiff >= minSpeed)
				{
					slice.speed = lastSpeed - minSpeedDiff;
				}
			}
		}
		
		slice.transform.position += Vector3.forward * index;
		
		// Shifts traversability one column along the direction of travel. Moving right, the first
		// traversable column is turned off and every column after it is turned on, so [F,T,F,F]
		// becomes [F,F,T,T].
		if (slice.direction)
		{
			bool foundTraversable = false;
			for (int i = 0; i < slice.traversability.Length; i++)
			{
				if (slice.traversability[i] && !foundTraversable)
				{
					foundTraversable = true;
					slice.traversability[i] = false;
				}
				else if (foundTraversable)
				{
					slice.traversability[i] = true;
				}
			}
		}
		else
		{
			bool foundTraversable = false;
			for (int i = slice.traversability.Length - 1; i >= 0; i--)
			{
				if (slice.traversability[i] && !foundTraversable)
				{
					foundTraversable = true;
					slice.traversability[i] = false;
				}
				else if (foundTraversable)
				{
					slice.traversability[i] = true;
				}
			}
		}
		
		// Saved for the next call. numSameDir counts how many times in a row the direction matched
		// the previous slice.
		lastSpeed = slice.speed;
		
		if (lastDir == slice.direction)
		{
			numSameDir++;
		}
		else
		{
			numSameDir = 0;
		}
		lastDir = slice.direction;
		
		return slice;
	}
	
	protected override Floater MakeNewFloater(float speed, int length, Floater lastFloater)
	{
		return Log.CreatePlatform(this, speed, lastFloater);
	}
}
