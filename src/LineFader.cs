/*
 * Draws a straight two-point line whose colors fade to zero alpha over the given duration, then
 * destroys it. This is the same fade as LightningEffect, but without jitter.
 */
using UnityEngine;

public class LineFader : MonoBehaviour
{
	private float fadeSpeed;
	private LineRenderer lineRenderer;
	private Color startColor;
	private Color endColor;
	
	public static void Create(Vector3 p0, 
		Vector3 p1, float duration, Color startColor, Color endColor)
	{
		GameObject obj = PrefabFactory.Instance.CreateLineFader();
		
		LineRenderer lineRenderer = obj.GetComponent<LineRenderer>();
		lineRenderer.SetPosition(0, p0);
		lineRenderer.SetPosition(1, p1);
		
		LineFader lineFader = obj.GetComponent<LineFader>();
		// The brighter end reaches zero just as the object is destroyed. With alphas 0.8 and 0.4
		// over 0.5 s the rate is 1.6 per second, so the dimmer end hits zero at 0.25 s and then
		// goes negative.
		lineFader.fadeSpeed = Mathf.Max(startColor.a, endColor.a) / duration;
		lineFader.lineRenderer = lineRenderer;
		lineFader.startColor = startColor;
		lineFader.endColor = endColor;
		lineRenderer.SetColors(lineFader.startColor, lineFader.endColor);
		
		GameObject.Destroy(obj, duration);
	}
	
	void Update()
	{
		// The fade stops while paused, but the Destroy timer set in Create does not.
		if (GameData.gameState == GameState.PAUSED)
		{
			return;
		}
		
		startColor = new Color(startColor.r, startColor.g, startColor.b, startColor.a - Time.deltaTime * fadeSpeed); 
		endColor = new Color(endColor.r, endColor.g, endColor.b, endColor.a - Time.deltaTime * fadeSpeed); 
		lineRenderer.SetColors(startColor, endColor);
	}
}
