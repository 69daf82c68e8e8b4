/*
 * A Unity component for one row of a ten-lane level that keeps per-lane arrays of walkability,
 * traversability, death and claims, and fills the row with obstacles, fences, pickups and zombies.
 * Awake sizes these arrays. The placement helpers read and write them: pickups mark their lane
 * traversable, and createObstacle and createSpecialObstacle skip lanes that are already
 * traversable and clear walkability where they build, so lanes marked as reachable stay open. The
 * row's index doubles as the z position of everything it spawns. Update moves the row after Drop
 * or Raise, and CleanUp either destroys it at once or waits until the player has passed it;
 * OnDestroy then removes its enemies and owned objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class Slice : MonoBehaviour
{
	/// <summary>
	/// An inclusive lane range built by SetTraversability for each run of true lanes.
	/// </summary>
	public class ContiguousRegion
	{
		public int start;
		public int end;

		public ContiguousRegion(int start, int end)
		{
			this.start = start;
			this.end = end;
		}

		/// <summary>
		/// Samples without replacement and returns min(numIndices, end - start + 1) distinct lanes,
		/// or an empty list when numIndices is zero or less; for example, region 5..8 with
		/// numIndices 2 gives two different lanes from 5, 6, 7 and 8.
		/// </summary>
		public List<int> RandomIndices(int numIndices)
		{
			var allIndices = new List<int>();
			var result = new List<int>();
			// The end + 1 bound makes end inclusive.
			for (int i = start; i < end + 1; i++)
			{
				allIndices.Add(i);
			}

			while (allIndices.Count > 0 && numIndices > 0)
			{
				var rand = allIndices[Random.Range(0, allIndices.Count)];
				result.Add(rand);
				// Removing the drawn value keeps later draws distinct; since every value occurs
				// once, Remove drops exactly the lane just drawn.
				allIndices.Remove(rand);
				numIndices--;
			}

			return result;
		}
	}

	/// <summary>
	/// The number of lanes SetTraversability tries to mark reachable in each row.
	/// </summary>
	private const int minimumTraversability = 3;
	private const int minPickupSpacing = 6;
	static private int spacesSincePickup = 0;

	/// <summary>
	/// These parts are recolored by Color, and the first part's material also tints Colorable
	/// obstacles in createObstacle.
	/// </summary>
	public Transform[] alternateMaterialParts;
	public Material[] alternateMaterials;
	public UnityEngine.Object[] fencePrefabs;
	public ProbabilisticPrefab[] outerPrefabs;
	public ProbabilisticPrefab[] innerPrefabs;
	public UnityEngine.Object[] specialPrefabs;

	public Color backgroundColor;

	public AudioClip[] stepSounds;
	public GameObject stepEffect;

	protected int index;
	/// <summary>
	/// True while a lane holds no obstacle; createObstacle, createFenceObstacle,
	/// createSpecialObstacle and SetWalkability clear it.
	/// </summary>
	protected bool[] walkability;

	public bool[] traversability;
	/// <summary>
	/// The incoming reachability for this row; ComputeTraversability carries it into traversability
	/// only on walkable lanes.
	/// </summary>
	public bool[] previousTraversability;

	protected bool[] death;
	protected bool[] claims;

	protected List<Enemy> enemies;
	protected List<GameObject> ownedObjects;
	
	protected Vector3 physicalScale;

	/// <summary>
	/// Indices of unique inner prefabs already placed in this slice, so they are not drawn again;
	/// the list is created lazily in createObstacle.
	/// </summary>
	protected List<int> usedUniqueIndices;

	/// <summary>
	/// Vector3.zero means the position has not been captured yet; Drop and Raise capture it only on
	/// their first call.
	/// </summary>
	private Vector3 basePos = Vector3.zero;
	private bool allowBacktracking = true;
	private bool raising = false;

	private Vector3 dropRate = Vector3.zero;
	private Vector3 dropOffset = Vector3.zero;

	/// <summary>
	/// How many rows past index the player's ground z must be before a deferred deletion happens.
	/// </summary>
	protected int deferDeletionBy = 0;
	private bool deferredDeletion = false;

	public void Step(Vector3 pos, Quaternion rot)
	{
		if (stepEffect != null)
		{
			Instantiate(stepEffect, pos, rot);
		}

		if (stepSounds.Length > 0)
		{
			AudioSource.PlayClipAtPoint(stepSounds[Random.Range(0, stepSounds.Length)], pos);
		}
	}

	public virtual Vector3 Force() { return Vector3.zero; }

	/// <summary>
	/// Only even-indexed slices are recolored, so neighbouring rows alternate; part i takes
	/// material i, and parts beyond the material list reuse the last one, e.g. with 3 parts and 2
	/// materials, part 2 gets material 1.
	/// </summary>
	public virtual void Color()
	{
		if (index % 2 == 0)
		{
			for (int i = 0; i < alternateMaterialParts.Length; i++)
			{
				if (i < alternateMaterials.Length)
				{
					alternateMaterialParts[i].renderer.material = alternateMaterials[i];
				}
				else
				{
					alternateMaterialParts[i].renderer.material = alternateMaterials[alternateMaterials.Length - 1];
				}
			}
		}
	}

	public virtual void UseBackgroundColor()
	{
		GameCamera.SetBackgroundColor(backgroundColor);
	}

	public void SetIndex(int ind)
	{
		index = ind;
	}

	public int Index()
	{
		return index;
	}

	/// <summary>
	/// Adds half of the scale captured in Awake to the y position, e.g. y 2 and scale y 1 give 2.5;
	/// later scale changes are not seen.
	/// </summary>
	public float SurfaceHeight()
	{
		return transform.position.y + physicalScale.y * 0.5f;
	}

	// Clients can't modify returned list
	public bool[] Walkability()
	{
		var value = new bool[walkability.Length];
		for (int i = 0; i < walkability.Length; i++)
		{
			value[i] = walkability[i];
		}
		return value;
	}

	/// <summary>
	/// Copies only the overlapping prefix of t into both arrays without any randomness; lanes past
	/// t's length keep their old values.
	/// </summary>
	public void CopyTraversability(bool[] t)
	{
		for (int i = 0; i < traversability.Length && i < t.Length; i++)
		{
			traversability[i] = t[i];
			previousTraversability[i] = t[i];
		}
	}

	/// <summary>
	/// Only ever sets lanes to true and never clears ones already set, so it adds to whatever
	/// traversability already holds.
	/// </summary>
	public void SetTraversability(bool[] t)
	{
		if (t.Length == previousTraversability.Length)
		{
			// The caller's array itself is stored, not a copy; when lengths differ,
			// previousTraversability is left unchanged.
			previousTraversability = t;
		}

		var regions = new List<ContiguousRegion>();
		ContiguousRegion region = null;

		// Splits t into runs of true lanes: t = F T T F T gives regions 1..2 and 4..4, and the
		// last-lane check closes a run that reaches the end of t.
		for (int i = 0; i < t.Length; i++)
		{
			if (t[i])
			{
				if (region == null)
				{
					region = new ContiguousRegion(i, i);
				}
				region.end = i;
				if (i == t.Length - 1)
				{
					regions.Add(region);
					region = null;
				}
			}
			else
			{
				if (region != null)
				{
					regions.Add(region);
					region = null;
				}
			}
		}

		// Example: regions 0..1 and 5..8 with 3 left: 2 regions < 3, so 3 - 2 + 1 = 2 lanes come
		// from the first region picked; then 1 region ≥ 1 left, so 1 lane comes from the other;
		// leftToSet ends at 0.
		var leftToSet = minimumTraversability;
		while (regions.Count > 0)
		{
			int numChosen;
			if (regions.Count >= leftToSet)
			{
				numChosen = 1;
			}
			else
			{
				// This takes enough lanes from this region that each remaining region can still
				// give one; numChosen is always at least 1, so every run gets a lane even after
				// three are set.
				numChosen = leftToSet - regions.Count + 1;
			}

			var chosenRegion = regions[Random.Range(0, regions.Count)];

			List<int> indices = chosenRegion.RandomIndices(numChosen);

			foreach(var lane in indices)
			{
				traversability[lane] = true;
				// This counts only the lanes actually returned, so if a region is shorter than
				// numChosen, the shortfall moves on to the regions that remain.
				leftToSet--;
			}

			regions.Remove(chosenRegion);
		}
	}

	public void SetFullyTraversable()
	{
		for (int i = 0; i < traversability.Length; i++)
		{
			traversability[i] = true;
		}
	}

	// Clients cant modify traversability have to use SetTraversability
	public bool[] Traversability()
	{
		var value = new bool[traversability.Length];
		for (int i = 0; i < traversability.Length; i++)
		{
			value[i] = traversability[i];
		}
		return value;
	}

	/// <summary>
	/// Keeps lanes already traversable, adds walkable lanes that were reachable in
	/// previousTraversability, then spreads each reachable lane sideways through adjacent walkable
	/// lanes. Example: walkability T T F T with only lane 0 reachable gives lanes 0 and 1; lane 2
	/// stops the spread, so lane 3 stays false.
	/// </summary>
	public void ComputeTraversability()
	{
		for (int i = 0; i < traversability.Length; i++)
		{
			traversability[i] = traversability[i] || (walkability[i] && previousTraversability[i]);
		}

		bool[] newTraversability = new bool[traversability.Length];
		for (int i = 0; i < traversability.Length; i++)
		{
			newTraversability[i] = false;
		}

		for (int i = 0; i < traversability.Length; i++)
		{
			if (traversability[i])
			{
				newTraversability[i] = true;

				// The spread stops at the first unwalkable lane on each side; the source lane
				// itself stays true even when unwalkable.
				for (int j = i - 1; j >= 0; j--)
				{
					if (walkability[j])
					{
						newTraversability[j] = true;
					}
					else
					{
						break;
					}
				}

				for (int j = i + 1; j < newTraversability.Length; j++)
				{
					if (walkability[j])
					{
						newTraversability[j] = true;
					}
					else
					{
						break;
					}
				}
			}
		}

		// The field now points to a fresh array, so arrays that were read through the field
		// earlier no longer follow it.
		traversability = newTraversability;
	}

	public virtual bool WalkableAt(int x)
	{
		// Out-of-range lanes count as unwalkable, so callers can probe x - 1 and x + 1 without
		// bounds checks.
		if (x < 0 || x >= walkability.Length)
		{
			return false;
		}

		return walkability[x];
	}

	public virtual void SetWalkability(int x, bool val)
	{
		if (x < 0 || x >= walkability.Length)
		{
			return;
		}

		walkability[x] = val;
	}

	public bool DeathAt(int x)
	{
		// The bounds come from walkability, which Awake gives the same length as death.
		if (x < 0 || x >= walkability.Length)
		{
			return false;
		}

		return death[x];
	}

	public virtual Floater FloaterAt(float x, float atTime = 0.0f)
	{
		return null;
	}

	/// <summary>
	/// Returns the first enemy in list order whose world x is within half a unit of x, or null when
	/// none is.
	/// </summary>
	public Enemy EnemyAt(float x)
	{
		foreach (Enemy enemy in enemies)
		{
			if (Mathf.Abs(x - enemy.transform.position.x) < 0.5f)
			{
				return enemy;
			}
		}

		return null;
	}

	public virtual bool Claim(int x)
	{
		// A lane can be claimed only if it is in range, not yet claimed and walkable; a second
		// claim on the same lane fails until Unclaim.
		if (x < 0 || x >= claims.Length) { return false; }
		if (claims[x] || !walkability[x]) { return false; }

		claims[x] = true;
		return true;
	}

	public virtual void Unclaim(int x)
	{
		if (x >= 0 && x < claims.Length)
		{
			claims[x] = false;
		}
	}

	public void AddEnemy(Enemy e)
	{
		if (!enemies.Contains(e))
		{
			enemies.Add(e);
		}
	}

	public void RemoveEnemy(Enemy e)
	{
		enemies.Remove(e);
	}

	public void AddOwnedObject(GameObject o)
	{
		if (!ownedObjects.Contains(o))
		{
			ownedObjects.Add(o);
		}
	}

	/// <summary>
	/// Every lane array has ten entries: lanes start walkable and not traversable, deadly or
	/// claimed.
	/// </summary>
	void Awake()
	{
		physicalScale = transform.localScale;

		walkability = new bool[10];
		traversability = new bool[10];
		previousTraversability = new bool[10];
		death = new bool[10];
		claims = new bool[10];
		for (int i = 0; i < walkability.Length; i++)
		{
			walkability[i] = true;
			traversability[i] = false;
			death[i] = false;
			claims[i] = false;
		}

		enemies = new List<Enemy>();
		ownedObjects = new List<GameObject>();
	}

	/// <summary>
	/// Per second, the row moves by (0, -1, -1) when verticalOnly is set and by (0, -1, -11)
	/// otherwise; Update applies the movement.
	/// </summary>
	public void Drop(bool verticalOnly)
	{
		if (basePos == Vector3.zero)
		{
			basePos = transform.position;
		}

		dropRate = Vector3.down + Vector3.back;
		if (!verticalOnly)
		{
			dropRate += 10.0f * Vector3.back;
		}

		SendToBackgroundLayer();
	}

	public void Raise()
	{
		// Re-enables every child renderer before the raise offset is applied in Update.
		foreach (var renderer in GetComponentsInChildren<Renderer>())
		{
			renderer.enabled = true;
		}

		if (basePos == Vector3.zero)
		{
			basePos = transform.position;
		}
		raising = true;
	}

	/// <summary>
	/// Moves every child object to layer 27 and tells each enemy that is still alive to do the
	/// same.
	/// </summary>
	public void SendToBackgroundLayer()
	{
		foreach (var trans in GetComponentsInChildren<Transform>())
		{
			trans.gameObject.layer = 27;
		}

		foreach (var enemy in enemies)
		{
			if (enemy != null)
			{
				enemy.SendToBackgroundLayer();
			}
		}
	}

	public void DisallowBacktracking()
	{
		allowBacktracking = false;
	}

	public bool AllowBacktrack()
	{
		return allowBacktracking;
	}

	public virtual bool PlayerCanProgress() { return true; }

	protected virtual void Update()
	{
		// Once deletion is deferred, drop motion stops being applied, and the row waits until the
		// player's z passes index + deferDeletionBy, since index is the row's z.
		if (deferredDeletion)
		{
			if (MainPlayer.Instance.GroundPosition().z > index + deferDeletionBy)
			{
				Destroy(gameObject);
			}
		}
		else
		{
			if (dropRate != Vector3.zero)
			{
				dropOffset += dropRate * Time.deltaTime;

				foreach (var enemy in enemies)
				{
					if (enemy != null)
					{
						// Enemies are shifted by the same step, so they move with the sinking row.
						enemy.Shift(dropRate * Time.deltaTime);
					}
				}
			}

			if (basePos != Vector3.zero)
			{
				// The position is rebuilt from basePos every frame, so raiseOffset is added once
				// and does not pile up.
				transform.position = basePos + dropOffset;

				if (raising)
				{
					transform.position += MapGenerator.raiseOffset;
				}
			}
		}
	}

	/// <summary>
	/// Enemies die with the row; owned objects with a SnowSpeeder are deactivated and removed 5
	/// seconds later, and the others are destroyed at once.
	/// </summary>
	protected virtual void OnDestroy()
	{
		foreach (var enemy in enemies)
		{
			if (enemy != null)
			{
				Destroy(enemy.gameObject);
			}
		}

		foreach (var go in ownedObjects)
		{
			if (go != null)
			{
				var ss = go.GetComponent<SnowSpeeder>();
				if (ss != null)
				{
					ss.Deactivate();
					Destroy(go, 5.0f);
				}
				else
				{
					Destroy(go);
				}
			}
		}
	}

	/// <summary>
	/// Picks a random walkable lane, ignoring death and traversability, and does nothing when there
	/// is none.
	/// </summary>
	protected void addPickup(bool forceWeapon)
	{
		var validIndices = new List<int>();
		for (int i = 0; i < walkability.Length; i++)
		{
			if (walkability[i])
			{
				validIndices.Add(i);
			}
		}

		if (validIndices.Count > 0)
		{
			int pos = validIndices[Random.Range(0, validIndices.Count)];

			Pickup pickup;
			if (forceWeapon)
			{
				pickup = Pickup.CreateWeapon();
			}
			else
			{
				pickup = Pickup.CreateRandom();
			}
			// These offsets are added to wherever the Pickup factory placed the object, moving it
			// to lane pos in row index.
			pickup.transform.position += Vector3.right * pos;
			pickup.transform.position += Vector3.forward * index;

			// Marking the lane traversable makes createObstacle and makeInterior avoid it, so the
			// pickup stays reachable.
			traversability[pos] = true;
		}
	}

	/// <summary>
	/// Spawns up to numZombies zombies on distinct walkable lanes, fewer when lanes run out.
	/// </summary>
	protected void makeZombies(int numZombies)
	{
		var validIndices = new List<int>();

		for (int i = 0; i < walkability.Length; i++)
		{
			if (walkability[i])
			{
				validIndices.Add(i);
			}
		}

		while (validIndices.Count > 0 && numZombies > 0)
		{
			int chosenIndex = validIndices[Random.Range(0, validIndices.Count)];

			Zombie.Create(this, chosenIndex);

			validIndices.Remove(chosenIndex);
			numZombies--;
		}
	}

	/// <summary>
	/// Works like makeExterior but passes zOffset, so the outer obstacles can sit in another row.
	/// </summary>
	protected void makeFakeExterior(bool skipBorder, bool left = true, bool right = true, int zOffset = 0)
	{
		// Outer lanes are -5..-1 on the left and 10..14 on the right; skipBorder turns these into
		// -5..-2 and 11..14, leaving lanes -1 and 10 empty.
		int start = 10;
		int end = 0;
		if (skipBorder)
		{
			start++;
			end--;
		}

		if (left)
		{
			for (int i = -5; i < end; i++)
			{
				createObstacle(i, 0, zOffset);
			}
		}

		if (right)
		{
			for (int i = start; i < 15; i++)
			{
				if (!skipBorder || (i != 0 && i != walkability.Length - 1))
				{
					createObstacle(i, 0, zOffset);
				}
			}
		}
	}

	protected void makeExterior(bool skipBorder = false, bool left = true, bool right = true, bool rotate = false)
	{
		int start = 10;
		int end = 0;
		if (skipBorder)
		{
			start++;
			end--;
		}

		if (left)
		{
			for (int i = -5; i < end; i++)
			{
				// When rotate is set, each obstacle gets a random quarter turn from 0 to 3.
				createObstacle(i, rotate ? Random.Range(0, 4) : 0);
			}
		}

		if (right)
		{
			for (int i = start; i < 15; i++)
			{
				if (!skipBorder || (i != 0 && i != walkability.Length - 1))
				{
					createObstacle(i, rotate ? Random.Range(0, 4) : 0);
				}
			}
		}
	}

	/// <summary>
	/// Finds runs of walkable lanes that hold at least one traversable lane and returns
	/// preferredLength lanes from a random run that is long enough. For example, walkable lanes
	/// 2..6 with lane 4 traversable and preferredLength 3 give a start at 2, 3 or 4; the chosen
	/// window need not cover lane 4.
	/// </summary>
	protected IndexSpan GetPartiallyTraversableIndexSpan(int preferredLength)
	{
		List<List<int>> traversableSpans = new List<List<int>>();
		List<List<int>> acceptableSpans = new List<List<int>>();
		bool newSpan = true;
		List<int> currentSpan = new List<int>();

		for (int i = 0; i < walkability.Length; i++)
		{
			if (walkability[i])
			{
				if (newSpan)
				{
					currentSpan = new List<int>();
					newSpan = false;
				}
				currentSpan.Add(i);
				// Contains compares list references, so each run is added once however many
				// traversable lanes it holds.
				if (traversability[i] && !traversableSpans.Contains(currentSpan))
				{
					traversableSpans.Add(currentSpan);
				}
			}
			else
			{
				newSpan = true;
			}
		}

		foreach (List<int> span in traversableSpans)
		{
			if (span.Count >= preferredLength)
			{
				acceptableSpans.Add(span);
			}
		}

		IndexSpan result;

		if (acceptableSpans.Count > 0)
		{
			List<int> span = acceptableSpans[Random.Range(0, acceptableSpans.Count)];

			// Random.Range with ints excludes the upper bound, so + 1 lets the run end on the span's
			// last lane.
			int chosenStart = Random.Range(0, span.Count - preferredLength + 1);

			result.startIndex = span[chosenStart];
			result.width = preferredLength;
		}
		else if (traversableSpans.Count > 0)
		{
			// When no run is long enough, a whole run is returned, and its width can be smaller
			// than preferredLength, so callers must read width.
			List<int> span = traversableSpans[Random.Range(0, traversableSpans.Count)];

			result.startIndex = span[0];
			result.width = span.Count;
		}
		else
		{
			// A start of -1 with width 0 means no run qualified.
			result.startIndex = -1;
			result.width = 0;
		}

		return result;
	}

	/// <summary>
	/// Like GetPartiallyTraversableIndexSpan, but a run here holds only lanes that are both
	/// walkable and traversable.
	/// </summary>
	protected IndexSpan GetTraversableIndexSpan(int preferredLength)
	{
		List<List<int>> traversableSpans = new List<List<int>>();
		List<List<int>> acceptableSpans = new List<List<int>>();
		bool newSpan = true;

		for (int i = 0; i < walkability.Length; i++)
		{
			if (walkability[i] && traversability[i])
			{
				if (newSpan)
				{
					traversableSpans.Add(new List<int>());
					newSpan = false;
				}
				traversableSpans[traversableSpans.Count - 1].Add(i);
			}
			else
			{
				newSpan = true;
			}
		}

		foreach (List<int> span in traversableSpans)
		{
			if (span.Count >= preferredLength)
			{
				acceptableSpans.Add(span);
			}
		}

		IndexSpan result;

		if (acceptableSpans.Count > 0)
		{
			List<int> span = acceptableSpans[Random.Range(0, acceptableSpans.Count)];

			int chosenStart = Random.Range(0, span.Count - preferredLength + 1);

			result.startIndex = span[chosenStart];
			result.width = preferredLength;
		}
		else if (traversableSpans.Count > 0)
		{
			List<int> span = traversableSpans[Random.Range(0, traversableSpans.Count)];

			result.startIndex = span[0];
			result.width = span.Count;
		}
		else
		{
			result.startIndex = -1;
			result.width = 0;
		}

		return result;
	}

	/// <summary>
	/// Same selection, over runs of walkable lanes that are not yet traversable, which is where
	/// obstacles can go.
	/// </summary>
	protected IndexSpan GetFreeIndexSpan(int preferredLength)
	{
		List<List<int>> traversableSpans = new List<List<int>>();
		List<List<int>> acceptableSpans = new List<List<int>>();
		bool newSpan = true;

		for (int i = 0; i < walkability.Length; i++)
		{
			if (walkability[i] && !traversability[i])
			{
				if (newSpan)
				{
					traversableSpans.Add(new List<int>());
					newSpan = false;
				}
				traversableSpans[traversableSpans.Count - 1].Add(i);
			}
			else
			{
				newSpan = true;
			}
		}

		foreach (List<int> span in traversableSpans)
		{
			if (span.Count >= preferredLength)
			{
				acceptableSpans.Add(span);
			}
		}

		IndexSpan result;

		if (acceptableSpans.Count > 0)
		{
			List<int> span = acceptableSpans[Random.Range(0, acceptableSpans.Count)];

			int chosenStart = Random.Range(0, span.Count - preferredLength + 1);

			result.startIndex = span[chosenStart];
			result.width = preferredLength;
		}
		else if (traversableSpans.Count > 0)
		{
			List<int> span = traversableSpans[Random.Range(0, traversableSpans.Count)];

			result.startIndex = span[0];
			result.width = span.Count;
		}
		else
		{
			result.startIndex = -1;
			result.width = 0;
		}

		return result;
	}

	/// <summary>
	/// Returns a random walkable, non-deadly lane that is not traversable, or any such lane when
	/// ignoreTraversability is set; returns -1 when none exists.
	/// </summary>
	protected int GetFreeIndex(bool ignoreTraversability = false)
	{
		var validIndices = new List<int>();

		for (int i = 0; i < walkability.Length; i++)
		{
			if (walkability[i])
			{
				if (ignoreTraversability || !traversability[i])
				{
					if (!death[i])
					{
						validIndices.Add(i);
					}
				}
			}
		}

		if (validIndices.Count > 0)
		{
			return validIndices[Random.Range(0, validIndices.Count)];
		}
		else
		{
			return -1;
		}
	}

	protected int GetTraversableIndex(bool ignoreTraversability = false)
	{
		var validIndices = new List<int>();

		for (int i = 0; i < walkability.Length; i++)
		{
			// Only lanes that are walkable, traversable and not deadly qualify; the result is -1
			// when none do.
			if (walkability[i] && traversability[i] && !death[i])
			{
				validIndices.Add(i);
			}
		}

		if (validIndices.Count > 0)
		{
			return validIndices[Random.Range(0, validIndices.Count)];
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Returns a random deadly lane or -1; walkability is not checked.
	/// </summary>
	public int GetRandomDeathIndex()
	{
		var validIndices = new List<int>();

		for (int i = 0; i < walkability.Length; i++)
		{
			if (death[i])
			{
				validIndices.Add(i);
			}
		}

		if (validIndices.Count > 0)
		{
			return validIndices[Random.Range(0, validIndices.Count)];
		}
		else
		{
			return -1;
		}
	}

	protected void makeFakeInterior(int numObstacles, bool skipBorder, bool rotate = false, int zOffset = 0)
	{
		var validIndices = new List<int>();

		for (int i = 0; i < walkability.Length; i++)
		{
			// A nonzero zOffset makes every lane a candidate, since the obstacle sits in another
			// row and createObstacle then neither skips blocked lanes nor clears walkability.
			if (((!skipBorder || (i != 0 && i != walkability.Length - 1)) && walkability[i] && !traversability[i]) || zOffset != 0)
			{
				validIndices.Add(i);
			}
		}

		while (validIndices.Count > 0 && numObstacles > 0)
		{
			int x = validIndices[Random.Range(0, validIndices.Count)];

			createObstacle(x, rotate ? Random.Range(0, 4) : 0, zOffset);

			validIndices.Remove(x);
			numObstacles--;
		}
	}

	/// <summary>
	/// Places up to numObstacles obstacles on distinct walkable, non-traversable lanes; skipBorder
	/// excludes lanes 0 and 9.
	/// </summary>
	protected void makeInterior(int numObstacles, bool skipBorder = false, bool rotate = false)
	{
		var validIndices = new List<int>();

		for (int i = 0; i < walkability.Length; i++)
		{
			if (!skipBorder || (i != 0 && i != walkability.Length - 1))
			{
				if (walkability[i] && !traversability[i])
				{
					validIndices.Add(i);
				}
			}
		}

		while (validIndices.Count > 0 && numObstacles > 0)
		{
			int x = validIndices[Random.Range(0, validIndices.Count)];

			createObstacle(x, rotate ? Random.Range(0, 4) : 0);

			validIndices.Remove(x);
			numObstacles--;
		}
	}

	/// <summary>
	/// Places specialPrefabs[ind] unrotated on one random free lane; nothing happens when every
	/// lane is blocked or traversable.
	/// </summary>
	protected void createSpecialObstacleAnywhere(int ind)
	{
		var validIndices = new List<int>();

		for (int i = 0; i < walkability.Length; i++)
		{
			if (walkability[i] && !traversability[i])
			{
				validIndices.Add(i);
			}
		}

		if (validIndices.Count > 0)
		{
			int x = validIndices[Random.Range(0, validIndices.Count)];

			createSpecialObstacle(x, ind, 0, false, false);

			return;
		}
	}

	protected void makeFencing(FencingType fencingType, bool exterior, bool[] mask = null, bool left = true, bool right = true)
	{
		// With no fence prefabs the row gets no fence, and its gap lanes are not marked
		// traversable.
		if (fencePrefabs.Length == 0) { return; }

		int start = 0;
		int end = walkability.Length;

		// Exterior fencing also covers lanes -1 and 10, outside the row.
		if (exterior)
		{
			start--;
			end++;
		}

		switch (fencingType)
		{
			case FencingType.Entrance:
				if (fencePrefabs.Length >= 5)
				{
					for (int i = start; i < end; i++)
					{
						// A mask hides in-range lanes where it is false; out-of-range posts are
						// always placed.
						if (mask != null && i >= 0 && i < walkability.Length && !mask[i]) { continue; }
						if (i == start)
						{
							createFenceObstacle(i, 1, 0);
						}
						else if (i == end - 1)
						{
							createFenceObstacle(i, 2, 0);
						}
						else if (i != walkability.Length / 2 - 1 && i != walkability.Length / 2)
						{
							createFenceObstacle(i, 0, 2);
						}
						else
						{
							traversability[i] = true;
						}
					}
				}
				else
				{
					for (int i = start; i < end; i++)
					{
						if (mask != null && i >= 0 && i < walkability.Length && !mask[i]) { continue; }
						if (i != walkability.Length / 2 - 1 && i != walkability.Length / 2)
						{
							createFenceObstacle(i, 0, 0);
						}
						else
						{
							traversability[i] = true;
						}
					}
				}
				break;

			case FencingType.DoubleEntrance:
				if (fencePrefabs.Length >= 5)
				{
					for (int i = start; i < end; i++)
					{
						if (mask != null && i >= 0 && i < walkability.Length && !mask[i]) { continue; }
						if (i == start)
						{
							createFenceObstacle(i, 1, 0);
						}
						else if (i == end - 1)
						{
							createFenceObstacle(i, 2, 0);
						}
						else if (i != 2 && i != 3 && i != walkability.Length - 4 && i != walkability.Length - 3)
						{
							createFenceObstacle(i, 0, 2);
						}
						else
						{
							traversability[i] = true;
						}
					}
				}
				else
				{
					for (int i = start; i < end; i++)
					{
						if (mask != null && i >= 0 && i < walkability.Length && !mask[i]) { continue; }
						if (i != 2 && i != 3 && i != walkability.Length - 4 && i != walkability.Length - 3)
						{
							createFenceObstacle(i, 0, 0);
						}
						else
						{
							traversability[i] = true;
						}
					}
				}
				break;

			case FencingType.Exit:
				if (fencePrefabs.Length >= 5)
				{
					for (int i = start; i < end; i++)
					{
						if (mask != null && i >= 0 && i < walkability.Length && !mask[i]) { continue; }
						// Exits use end pieces 3 and 4 where entrances use 1 and 2, and their
						// middle pieces are not given a half turn.
						if (i == start)
						{
							createFenceObstacle(i, 3, 0);
						}
						else if (i == end - 1)
						{
							createFenceObstacle(i, 4, 0);
						}
						else if (i != walkability.Length / 2 - 1 && i != walkability.Length / 2)
						{
							createFenceObstacle(i, 0, 0);
						}
						else
						{
							traversability[i] = true;
						}
					}
				}
				else
				{
					for (int i = start; i < end; i++)
					{
						if (mask != null && i >= 0 && i < walkability.Length && !mask[i]) { continue; }
						if (i != walkability.Length / 2 - 1 && i != walkability.Length / 2)
						{
							createFenceObstacle(i, 0, 0);
						}
						else
						{
							traversability[i] = true;
						}
					}
				}
				break;

			case FencingType.DoubleExit:
				if (fencePrefabs.Length >= 5)
				{
					for (int i = start; i < end; i++)
					{
						if (mask != null && i >= 0 && i < walkability.Length && !mask[i]) { continue; }
						if (i == start)
						{
							createFenceObstacle(i, 3, 0);
						}
						else if (i == end - 1)
						{
							createFenceObstacle(i, 4, 0);
						}
						else if (i != 2 && i != 3 && i != walkability.Length - 4 && i != walkability.Length - 3)
						{
							createFenceObstacle(i, 0, 0);
						}
						else
						{
							traversability[i] = true;
						}
					}
				}
				else
				{
					for (int i = start; i < end; i++)
					{
						if (mask != null && i >= 0 && i < walkability.Length && !mask[i]) { continue; }
						if (i != 2 && i != 3 && i != walkability.Length - 4 && i != walkability.Length - 3)
						{
							createFenceObstacle(i, 0, 0);
						}
						else
						{
							traversability[i] = true;
						}
					}
				}
				break;

			case FencingType.Interior:
				// Interior fencing places only the two end posts, turned a quarter turn each way;
				// an out-of-range post skips the mask check.
				if (mask == null || start < 0 || mask[start])
				{
					if (left)
					{
						createFenceObstacle(start, 0, -1);
					}
				}
				if (mask == null || end - 1 >= walkability.Length || mask[end - 1])
				{
					if (right)
					{
						createFenceObstacle(end - 1, 0, 1);
					}
				}
				break;
		}
	}

	protected void createFenceObstacle(int x, int ind, int rot)
	{
		// A prefab index past the array, or an in-range lane already blocked, places nothing.
		if (ind >= fencePrefabs.Length) { return; }

		if (x >= 0 && x < walkability.Length && !walkability[x]) { return; }

		GameObject obstacle = (GameObject)Instantiate(fencePrefabs[ind]);
		obstacle.transform.Rotate(0, rot * 90, 0);
		obstacle.transform.position += new Vector3(x, SurfaceHeight(), index);
		obstacle.transform.parent = transform;

		// Posts outside the row are placed without touching the lane arrays.
		if (x >= 0 && x < walkability.Length)
		{
			walkability[x] = false;
			traversability[x] = false;
		}
	}

	protected GameObject createSpecialObstacle(int x, int ind, int rot, bool mirrored = false, bool ignoreWalkability = false)
	{
		// A bad index or a lane that is blocked or traversable logs a message and returns null;
		// ignoreWalkability skips that lane check and leaves the arrays unchanged.
		if (ind >= specialPrefabs.Length)
		{
			Debug.Log("special obstacle index out of range");
			return null;
		}

		if (x >= 0 && x < walkability.Length && !ignoreWalkability)
		{
			if (!walkability[x] || traversability[x])
			{
				Debug.Log("walkability[" + x + "]=" + walkability[x] + ", traversability[" + x + "]=" + traversability[x]);
				return null;
			}
		}

		GameObject obstacle = (GameObject)Instantiate(specialPrefabs[ind]);
		if (mirrored)
		{
			// Mirroring negates the x scale before the rotation is applied.
			obstacle.transform.localScale = new Vector3(-obstacle.transform.localScale.x, obstacle.transform.localScale.y, obstacle.transform.localScale.z);
		}
		obstacle.transform.Rotate(0, rot * 90, 0);
		obstacle.transform.position += new Vector3(x, SurfaceHeight(), index);
		obstacle.transform.parent = transform;

		if (x >= 0 && x < walkability.Length && !ignoreWalkability)
		{
			walkability[x] = false;
			traversability[x] = false;
		}

		return obstacle;
	}

	protected void createObstacle(int x, int rot = 0, int zOffset = 0, int obstacleInd = -1)
	{
		if (usedUniqueIndices == null)
		{
			usedUniqueIndices = new List<int>();
		}

		ProbabilisticPrefab[] prefabs;
		// In-range lanes draw from innerPrefabs and outer lanes from outerPrefabs; only inner
		// prefabs take part in uniqueness.
		if (x >= 0 && x < walkability.Length)
		{
			prefabs = innerPrefabs;
		}
		else
		{
			prefabs = outerPrefabs;
		}

		if (prefabs.Length == 0) { return; }

		if (x >= 0 && x < walkability.Length)
		{
			// At zOffset 0, blocked or traversable lanes are skipped, which keeps pickups and
			// fence gaps open.
			if (!walkability[x] || traversability[x])
			{
				if (zOffset == 0)
				{
					return;
				}
			}
		}

		// Weighted draw: weights 2, 3 and 5 sum to 10; a roll of 4 passes the running totals 2 and
		// 5, so index 1 is chosen. Used unique inner prefabs are left out of both the sum and the
		// walk.
		int weightSum = 0;

		for (int i = 0; i < prefabs.Length; i++)
		{
			if (usedUniqueIndices.Contains(i) && prefabs == innerPrefabs) {continue;}
			weightSum += prefabs[i].weight;
		}

		int randomNum = Random.Range(0, weightSum);

		int chosenIndex = -1;
		int currentSum = 0;
		// An explicit obstacleInd skips the weighted draw and the uniqueness check.
		if (obstacleInd != -1 && obstacleInd < prefabs.Length)
		{
			chosenIndex = obstacleInd;
		}
		else
		{
			for (int i = 0; i < prefabs.Length; i++)
			{
				if (usedUniqueIndices.Contains(i) && prefabs == innerPrefabs) { continue; }
				currentSum += prefabs[i].weight;
				if (randomNum < currentSum)
				{
					chosenIndex = i;
					break;
				}
			}
		}

		// If every candidate is left out, the walk finds nothing and no obstacle is placed.
		if (chosenIndex == -1)
		{
			return;
		}

		GameObject obstacle = (GameObject)Instantiate(prefabs[chosenIndex].prefab);
		obstacle.transform.position += new Vector3(x, SurfaceHeight(), index + zOffset);
		obstacle.transform.Rotate(0, 90 * rot, 0);
		obstacle.transform.parent = transform;

		var colorable = obstacle.GetComponent<Colorable>();
		if (colorable != null && alternateMaterialParts.Length > 0)
		{
			colorable.Color(alternateMaterialParts[0].renderer.material);
		}

		if (prefabs[chosenIndex].unique && prefabs == innerPrefabs)
		{
			usedUniqueIndices.Add(chosenIndex);
		}

		// Only an in-range obstacle in this row blocks its lane.
		if (x >= 0 && x < walkability.Length && zOffset == 0)
		{
			walkability[x] = false;
		}
	}

	/// <summary>
	/// Zombies appear only after slice 2: by a coin flip up to 25, always after that.
	/// spacesSincePickup is static, so the spacing is counted across all slices. A pickup is placed,
	/// and the count reset, only on a 1-in-4 roll after at least 6 slices, or when a weapon is forced.
	/// </summary>
	protected virtual void Populate(int minZombies = 0, int maxZombies = 1, bool forceWeapon = false, int pickupPos = -1)
	{
		if (index > 2)
		{
			if (index > 25 || Random.Range(0, 2) == 0)
			{
				// The int form of Random.Range excludes its upper bound, so maxZombies + 1 makes
				// the count inclusive, e.g. 0 or 1 by default.
				makeZombies(Random.Range(minZombies, maxZombies + 1));
			}
		}

		// The count is checked before it is incremented, so after a pickup six calls without one
		// must pass before the seventh can roll.
		if ((Random.Range(0, 4) == 0 && spacesSincePickup >= minPickupSpacing) || forceWeapon)
		{
			spacesSincePickup = 0;
			addPickup(forceWeapon);
		}
		else
		{
			spacesSincePickup++;
		}
	}

	/// <summary>
	/// Places a pistol at lane x only if it is walkable and marks the lane traversable; lanes out
	/// of range are ignored.
	/// </summary>
	protected void AddPistol(int x)
	{
		if (x < 0 || x >= walkability.Length) { return; }
		if (walkability[x])
		{
			Pickup pickup = Pickup.CreatePistol();
			pickup.transform.position += Vector3.right * x;
			pickup.transform.position += Vector3.forward * index;

			traversability[x] = true;
		}
	}

	protected void AddRPG(int x)
	{
		if (x < 0 || x >= walkability.Length) { return; }
		if (walkability[x])
		{
			Pickup pickup = Pickup.CreateRPG();
			pickup.transform.position += Vector3.right * x;
			pickup.transform.position += Vector3.forward * index;

			traversability[x] = true;
		}
	}

	/// <summary>
	/// Returns the new zombie, or null when x is out of range or not walkable.
	/// </summary>
	protected Enemy AddZombie(int x)
	{
		if (x < 0 || x >= walkability.Length) { return null; }
		if (walkability[x])
		{
			return Zombie.Create(this, x);
		}

		return null;
	}

	protected void AddScoreZombie(int x, GameServiceManager.TopScore ts)
	{
	}

	public void CleanUp()
	{
		// A zero deferDeletionBy destroys the row now; otherwise Update destroys it once the
		// player has passed it.
		if (deferDeletionBy == 0)
		{
			Destroy(gameObject);
		}
		else
		{
			deferredDeletion = true;
		}
	}
}
