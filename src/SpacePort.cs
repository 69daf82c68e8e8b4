/*
 * Builds space port slices from four prefab variants (blank, penultimate, ultimate and start)
 * through static factories that run the same setup. Each factory places the slice at its index
 * along z, colors it, marks every cell walkable, then closes the first and last walkability cells
 * before computing traversability. The result is a port that can be crossed anywhere except its
 * two edge cells.
 */
using UnityEngine;

/// <summary>
/// Space port. Always safe and has a filled in platform. Has entrances/exits on both ends
/// and two marker lights
/// </summary>
public class SpacePort : Slice {
	
	
	//-----
	// Create
	
	public static Slice CreateBlank(int index, bool[] previousTraversability) {
		GameObject sliceObj = PrefabFactory.Instance.CreateSlice("spacePort");
		SpacePort spacePort = sliceObj.GetComponent<SpacePort>();
		
		spacePort.index = index;
		// Shifts the prefab's own position forward by index units, so slice 7 sits 7 units further
		// along z than a slice at index 0.
		spacePort.transform.position += Vector3.forward * index;
		
		spacePort.Color();
		spacePort.SetFullyTraversable();
		// Runs after SetFullyTraversable and before ComputeTraversability; with 9 cells, cells 0
		// and 8 become unwalkable while 1 through 7 stay open.
		spacePort.walkability[0] = false;
		spacePort.walkability[spacePort.walkability.Length - 1] = false;
		spacePort.ComputeTraversability();
		
		return spacePort;
	}
	
	
	
	public static Slice CreatePenultimate(int index, bool[] previousTraversability) {
		GameObject sliceObj = PrefabFactory.Instance.CreateSlice("spacePortPenultimate");
		SpacePort spacePort = sliceObj.GetComponent<SpacePort>();
		
		spacePort.index = index;
		spacePort.transform.position += Vector3.forward * index;
		
		spacePort.Color();
		spacePort.SetFullyTraversable();
		spacePort.walkability[0] = false;
		spacePort.walkability[spacePort.walkability.Length - 1] = false;
		spacePort.ComputeTraversability();		
		
		return spacePort;
	}
	
	
	
	public static Slice CreateUltimate(int index, bool[] previousTraversability) {
		GameObject sliceObj = PrefabFactory.Instance.CreateSlice("spacePortUltimate");
		SpacePort spacePort = sliceObj.GetComponent<SpacePort>();
		
		spacePort.index = index;
		spacePort.transform.position += Vector3.forward * index;
		
		spacePort.Color();
		spacePort.SetFullyTraversable();
		spacePort.walkability[0] = false;
		spacePort.walkability[spacePort.walkability.Length - 1] = false;
		spacePort.ComputeTraversability();		
		
		return spacePort;
	}
	
	
	
	
	public static Slice CreateFirst(int index, bool[] previousTraversability) {
		GameObject sliceObj = PrefabFactory.Instance.CreateSlice("spacePortStart");
		SpacePort spacePort = sliceObj.GetComponent<SpacePort>();
		
		spacePort.index = index;
		spacePort.transform.position += Vector3.forward * index;
		
		spacePort.Color();
		spacePort.SetFullyTraversable();
		spacePort.walkability[0] = false;
		spacePort.walkability[spacePort.walkability.Length - 1] = false;
		spacePort.ComputeTraversability();		
		
		return spacePort;
	}
	
}
