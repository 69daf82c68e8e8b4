/*
 * Applies the configured sorting order to an attached LineRenderer once, at start.
 */
using UnityEngine;

public class LineRendererSorting : MonoBehaviour {
	public int sortingOrder ;
	
	void Start () {
		LineRenderer lr = GetComponent<LineRenderer>();
		if(lr != null) lr.sortingOrder = sortingOrder;
	}
}
