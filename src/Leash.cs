/*
 * Unparents the dog at start, then each frame stretches an attached LineRenderer from the hand to
 * the collar.
 */
using UnityEngine;

public class Leash : MonoBehaviour {
	public GameObject dog;
	public Transform hand;
	public Transform collar;
	LineRenderer lr;

	void Start () {
        dog.transform.parent = null;
		lr = GetComponent<LineRenderer>();
		if(lr != null) lr.renderer.material.color = Color.black;
	}

	void Update () {
		if(lr != null){
			lr.SetPosition(0, hand.position);
			lr.SetPosition(1, collar.position);
		}
	}
}
