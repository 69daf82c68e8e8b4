using UnityEngine;

/// <summary>
/// Rotates itself randomly, then fills every attachment point with copies of one leaf prefab picked
/// once by weight, so all branches of a tree match.
/// </summary>
public class TreeGen : MonoBehaviour
{
	public Transform[] attachmentPoints;
	public ProbabilisticPrefab[] leafPool;

	// Use this for initialization
	void Start ()
	{
		// Initialize with a random rotation between 0 and 360 degrees.
		transform.Rotate (new Vector3 (0.0f, Random.Range (0, 360), 0.0f));

		// An empty point list or pool leaves the tree bare apart from its random rotation.
		if (attachmentPoints.Length == 0 || leafPool.Length == 0) {
			return;
		}

		// The leaf prefab on which all children will be based.
		Object leaf = SelectLeaf();

		if (leaf != null) {
			// Instantiate a child at each attachment point.
			for (int i = 0; i < attachmentPoints.Length; ++i) {
				// Add a little bit of rotational noise to each point.
				attachmentPoints[i].Rotate(new Vector3(0.0f, Random.Range(-5.0f, 5.0f), 0.0f));

				GameObject branch = (GameObject)Instantiate(leaf, attachmentPoints[i].position, attachmentPoints[i].rotation);
				// The branch itself should also be a child of this tree so all the pieces are grouped in the hierarchy.
				branch.transform.parent = transform;
			}
		}
	}

	/// <summary>
	/// Weighted pick: weights 1, 3 give a roll in 0..3; 0 picks the first entry, 1 to 3 the second.
	/// Zero-weight entries are never chosen.
	/// </summary>
	Object SelectLeaf()
	{
		if (leafPool.Length == 0) {
			return null;
		}
		
		// Find the total weight of all prefab options.
		int totalWeight = 0;
		for (int i = 0; i < leafPool.Length; ++i) {
			totalWeight += leafPool[i].weight;
		}
		
		// Choose a random number between 0 and the total weight.
		int randomIndex = Random.Range(0, totalWeight);
		totalWeight = 0;
		
		// Identify which entry in the pool matches the random number.
		for (int i = 0; i < leafPool.Length; ++i) {
			totalWeight += leafPool[i].weight;
			if (randomIndex < totalWeight) {
				return leafPool[i].prefab;
			}
		}
		
		// Reached only when the total weight is zero or less, since the roll then never falls
		// under a running sum.
		return leafPool[leafPool.Length-1].prefab;
	}
}
