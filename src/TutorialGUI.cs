using UnityEngine;

public class TutorialGUI : MonoBehaviour {
	public bool sideToSide = false;
	public float sideToSideDist = 1.0f;
	public float sideToSideSpeed = 1.0f;

	private float hideTimer = 0;
	private Vector3 basePos;
	private float sideToSideParam;

	/// <summary>
	/// Records the position before hiding, so the side-to-side sway stays around the placed spot.
	/// </summary>
	private void Start()
	{
		basePos = transform.position;
		Hide();
	}

	public void Show(float showTime)
	{
		gameObject.SetActive(true);
		hideTimer = showTime;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		hideTimer = 0;
	}
		
	private void Update()
	{
		if (GameData.gameState == GameState.PAUSED)
			return;
	
		if (sideToSide)
		{
			// Sin takes radians, so wrapping at 2π is a whole period and the sway does not jump.
			// Sin minus 0.5 centres the sway left of basePos, from -1.5 to 0.5 times the distance.
			sideToSideParam = (sideToSideParam + Time.deltaTime*sideToSideSpeed) % (2.0f*Mathf.PI);
			transform.position = basePos + Vector3.right * (Mathf.Sin(sideToSideParam)-0.5f) * sideToSideDist;
		}
		// A timer of zero means shown until hidden explicitly.
		if (hideTimer > 0)
		{
			hideTimer -= Time.deltaTime;
			if (hideTimer <= 0)
				Hide();
		}
	}
}
