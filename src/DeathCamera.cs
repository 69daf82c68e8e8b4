/*
 * Follows a target at the offset given by the camera's starting position, never dropping below its
 * starting height, and can render a single frame on demand.
 */
using UnityEngine;

public class DeathCamera : MonoBehaviour
{
	public Transform target;
	
	private static DeathCamera _instance;
	public static DeathCamera Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<DeathCamera>();
			}
			return _instance;
		}
	}
	
	public float aspect = 1.0f;
	
	private Vector3 offset = Vector3.zero;
	
	private void Start () 
	{
		if (camera != null)
		{
			camera.aspect = aspect;
		}
		
		// Read before any Update moves the camera, so its placement in the scene sets the follow
		// distance.
		offset = transform.position;
	}
	private void Update () 
	{
		// Max keeps y at or above offset.y: with offset.y 5 and target y -3 this gives 5, not 2.
		transform.position = new Vector3(target.position.x + offset.x, 
		                   Mathf.Max(offset.y, target.position.y + offset.y), 
		                   target.position.z + offset.z);
	}
	public void TakeScreenshot()
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null)
		{
			return;
		}
		
		cam.Render();
	}
}
