using UnityEngine;

/// <summary>
/// Places numTrees trees at the obstacle's position; the first comes from the main pool, the rest
/// from the extra pool.
/// </summary>
public class TreeObstacle : Obstacle
{
	public ProbabilisticPrefab[] mainTreePool;
	public ProbabilisticPrefab[] extraTreePool;
	public int numTrees = 1;
	// Use this for initialization
	void Start () 
	{
		if (mainTreePool.Length == 0 && extraTreePool.Length == 0) {
			return;
		}

		for (int i = 0; i < numTrees; ++i) {
			// When the main pool is empty, index 0 falls through to the extra pool, so numTrees
			// extra trees are made instead.
			if (i == 0 && mainTreePool.Length > 0) {
				Object mainTree = SelectMainTree ();
				if (mainTree != null) {
					GameObject tree = (GameObject)Instantiate (mainTree, transform.position, transform.rotation);
					tree.transform.parent = transform;
				}
			} else if (extraTreePool.Length > 0) {
				Object extraTree = SelectExtraTree ();
				if (extraTree != null) {
					GameObject tree = (GameObject)Instantiate (extraTree, transform.position, transform.rotation);
					// Extra trees are jittered up to 0.4 on x and z so they don't stack exactly on
					// the main tree.
					tree.transform.position += new Vector3 (Random.Range (-0.4f, 0.4f),
				                                       0.0f,
				                                       Random.Range (-0.4f, 0.4f));
					tree.transform.parent = transform;
				}
			}
		}
	}

	/// <summary>
	/// Same weighted pick as SelectExtraTree: weights 2, 2 give a roll in 0..3, with 0 and 1
	/// choosing the first entry.
	/// </summary>
	Object SelectMainTree()
	{
		if (mainTreePool.Length == 0) {
			return null;
		}
		
		// Find the total weight of all prefab options.
		int totalWeight = 0;
		for (int i = 0; i < mainTreePool.Length; ++i) {
			totalWeight += mainTreePool[i].weight;
		}
		
		// Choose a random number between 0 and the total weight.
		int randomIndex = Random.Range(0, totalWeight);
		totalWeight = 0;
		
		// Identify which entry in the pool matches the random number.
		for (int i = 0; i < mainTreePool.Length; ++i) {
			totalWeight += mainTreePool[i].weight;
			if (randomIndex < totalWeight) {
				return mainTreePool[i].prefab;
			}
		}
		
		// Fallback for a total weight of zero or less.
		return mainTreePool[mainTreePool.Length-1].prefab;
	}

	Object SelectExtraTree()
	{
		if (extraTreePool.Length == 0) {
			return null;
		}
		
		// Find the total weight of all prefab options.
		int totalWeight = 0;
		for (int i = 0; i < extraTreePool.Length; ++i) {
			totalWeight += extraTreePool[i].weight;
		}
		
		// Choose a random number between 0 and the total weight.
		int randomIndex = Random.Range(0, totalWeight);
		totalWeight = 0;
		
		// Identify which entry in the pool matches the random number.
		for (int i = 0; i < extraTreePool.Length; ++i) {
			totalWeight += extraTreePool[i].weight;
			if (randomIndex < totalWeight) {
				return extraTreePool[i].prefab;
			}
		}
		
		// Fallback for a total weight of zero or less.
		return extraTreePool[extraTreePool.Length-1].prefab;
	}
}
