/*
 * Drives two cameras from one class. The first instance to wake becomes the game camera and a
 * later one the background camera; static methods forward effect requests to whichever exists.
 * Each frame a Perlin-noise shake offset becomes the local position. Damage, then takeoff or
 * landing, then death are checked in that order, so only one shakes at a time. The background
 * camera also eases its orthographic size toward a target and fades its clear colour, and timed
 * coroutines clear the damage, takeoff and landing flags.
 */
using UnityEngine;
using System.Collections;

public class GameCamera : MonoBehaviour
{
	private const float zoomSpeed = 1f;
	private const float zoomedOrthoFactor = .8f;

	private const float shakeSpeedX = 8.0f;
	private const float shakeSpeedY = 8.0f;
	private const float shakeDistDecay = 0.25f;
	private float shakeDistX = 0.5f;
	private float shakeDistY = 0.5f;

	private const float backgroundColorChangeRate = 2f;
	private Color backgroundColor = Color.black;

	private const float takeoffZoomFactor = 1.5f;
	private const float landingZoomFactor = 1.5f;
	private const float takeoffZoomSpeed = .3f;
	private const float takeoffShakeMagnitude = .2f;
	private const float takeoffShakeSpeed = 12.0f;
	
	/// <summary>
	/// Every instance woken after the first overwrites backgroundCamera.
	/// </summary>
	private static GameCamera gameCamera;
	private static GameCamera backgroundCamera;
	public Vector3 realPosition;
	private Vector3 offset;
	private bool isDoingDeathEffect = false;
	private bool isShaking = false;
	private bool isDoingDamageEffect = false;
	private bool isDoingTakeoffEffect = false;
	private bool isDoingLandingEffect = false;
	private static float takeoffDuration = 1.0f;
	private static float landingDuration = 1.0f;
	private float startOrthoSize;
	private float targetOrthoSize;
	private bool isZooming;
	
	public static void DoDeathEffect(bool shake = true)
	{
		if (gameCamera != null)
		{
			gameCamera.doDeathEffect(shake);
		}
	}
	
	public static void DoDamageEffect()
	{
		if (gameCamera != null)
		{
			gameCamera.doDamageEffect();
		}
	}
	
	public static void DoTakeoffEffect(float duration)
	{
		takeoffDuration = duration;
		if (gameCamera != null)
		{
			gameCamera.doTakeoffEffect();
		}
		
		if (backgroundCamera != null)
		{
			backgroundCamera.doTakeoffZoom();
		}
	}
	
	public static void DoLandingEffect (float duration)
	{
		landingDuration = duration;

		if (gameCamera != null)
		{
			gameCamera.doLandingEffect();
		}

		if (backgroundCamera != null) {
			backgroundCamera.doLandingZoom();
		}

	}
	
	public static void SetBackgroundColor(Color color)
	{
		if (backgroundCamera != null)
		{
			backgroundCamera.backgroundColor = color;
		}
	}
	
	void doTakeoffZoom ()
	{
		// For example, a start size of 5 aims at 7.5. Easing at 0.3 per second would take over
		// eight seconds, so the five-second reset in WaitThenUnzoom snaps it back first.
		targetOrthoSize = startOrthoSize * takeoffZoomFactor;
		StartCoroutine(WaitThenUnzoom(5.0f));
	}
	
	void doLandingZoom ()
	{
		// Landing snaps the background camera out to 1.5 times its size, and Update then eases it
		// back in to the start size.
		backgroundCamera.camera.orthographicSize = startOrthoSize * landingZoomFactor;
		targetOrthoSize = startOrthoSize;
		StartCoroutine(WaitThenUnzoom(5.0f));
	}
	
	void doDeathEffect(bool shake)
	{ 
		// A later call can still switch shaking on after the effect has started, but the zoom
		// below is applied only once.
		isShaking = isShaking || shake;
		
		if (isDoingDeathEffect)
		{
			return;
		}
		
		targetOrthoSize *= zoomedOrthoFactor;
		CameraFollow.TargetPlayer();
		
		isDoingDeathEffect = true;
	}
	
	void doDamageEffect()
	{
		if (isDoingDeathEffect || isDoingDamageEffect)
		{
			return;
		}
		
		isDoingDamageEffect = true;
		// The damage shake lasts takeoffZoomSpeed seconds, 0.3, and is ignored while a death
		// effect runs.
		StartCoroutine(WaitThenStopDamageEffect(takeoffZoomSpeed));
	}
	
	void doTakeoffEffect()
	{
		if (isDoingTakeoffEffect)
		{
			return;
		}

		isDoingTakeoffEffect = true;
		StartCoroutine(WaitThenStopTakeoffEffect(takeoffDuration));
	}

	void doLandingEffect()
	{
		// A landing request made during an active takeoff effect is dropped.
		if (isDoingTakeoffEffect || isDoingLandingEffect)
		{
			return;
		}
		
		isDoingLandingEffect = true;
		StartCoroutine(WaitThenStopLandingEffect(landingDuration));
	}

	IEnumerator WaitThenStopDamageEffect (float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		isDoingDamageEffect = false;
	}

	IEnumerator WaitThenUnzoom (float waitTime) 
	{
		yield return new WaitForSeconds(waitTime);
		
		targetOrthoSize = startOrthoSize;
		backgroundCamera.camera.orthographicSize = targetOrthoSize;
	}
	
	IEnumerator WaitThenStopTakeoffEffect (float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		isDoingTakeoffEffect = false;
	}

	IEnumerator WaitThenStopLandingEffect (float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		isDoingLandingEffect = false;
	}

	void Awake()
	{
		if (gameCamera == null)
		{
			gameCamera = this;
		}
		else
		{
			backgroundCamera = this;
		}

		targetOrthoSize = camera.orthographicSize;
		startOrthoSize = targetOrthoSize;

		offset = Vector3.zero;
	}
	
	void Update()
	{
		if (isDoingDamageEffect)
		{
			// Perlin noise minus 0.5 is centred on zero, so each frame nudges the offset by up to
			// about half of shakeDistX either way.
			offset += transform.right * (Mathf.PerlinNoise(Time.time * shakeSpeedX, 0f) - .5f) * shakeDistX;
			offset += transform.up * (Mathf.PerlinNoise(Time.time * shakeSpeedY, 1f) - .5f) * shakeDistY;
		}
		else if (isDoingTakeoffEffect || isDoingLandingEffect)
		{
			offset += transform.right * (Mathf.PerlinNoise(Time.time * takeoffShakeSpeed, 0f) - .5f) * takeoffShakeMagnitude;
			offset += transform.up * (Mathf.PerlinNoise(Time.time * takeoffShakeSpeed, 1f) - .5f) * takeoffShakeMagnitude;
		}
		else if (isDoingDeathEffect)
		{
			// While dying, the game camera zooms toward 0.8 of its target at one unit per second.
			// It copies its size and target to the background camera so both stay matched.
			camera.orthographicSize = Mathf.MoveTowards(camera.orthographicSize, targetOrthoSize, zoomSpeed * Time.deltaTime);
			if (this == gameCamera && isDoingDeathEffect)
			{
				backgroundCamera.camera.orthographicSize = camera.orthographicSize;
				backgroundCamera.targetOrthoSize = targetOrthoSize;
			}

			if (isShaking)
			{
				offset += transform.right * (Mathf.PerlinNoise(Time.time * shakeSpeedX, 0f) - .5f) * shakeDistX;
				offset += transform.up * (Mathf.PerlinNoise(Time.time * shakeSpeedY, 1f) - .5f) * shakeDistY;
				
				// Shake amplitude falls by 0.25 per second, so from 0.5 it reaches zero after two
				// seconds.
				shakeDistX = Mathf.MoveTowards(shakeDistX, 0, Time.deltaTime*shakeDistDecay);
				shakeDistY = Mathf.MoveTowards(shakeDistY, 0, Time.deltaTime*shakeDistDecay);
			}
		}
		else
		{
			// With no effect running, the offset eases home here and again below, 0.6 units per
			// second in total.
			offset = Vector3.MoveTowards(offset, Vector3.zero, .4f * Time.deltaTime);
		}
		
		transform.localPosition = offset;
		
		if (this == gameCamera && isDoingDeathEffect)
		{
			backgroundCamera.transform.localPosition = transform.localPosition;
		}
		
		if (this == backgroundCamera)
		{
			camera.orthographicSize = Mathf.MoveTowards(camera.orthographicSize, targetOrthoSize, takeoffZoomSpeed * Time.deltaTime);
			
			if (camera.backgroundColor != backgroundColor)
			{
				camera.backgroundColor = Color.Lerp(camera.backgroundColor, backgroundColor, Time.deltaTime * backgroundColorChangeRate);
			}
		}
		
		// Runs every frame after the offset is applied, so any shake is pulled back toward zero at
		// 0.2 units per second.
		offset = Vector3.MoveTowards(offset, Vector3.zero, takeoffShakeMagnitude * Time.deltaTime);
	}
}
