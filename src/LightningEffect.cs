/*
 * Draws a jagged bolt as a 12-point line between two points. Its alpha fades to zero over the
 * given duration, and its inner points jitter every perturbPeriod seconds. The object is destroyed
 * when the duration ends.
 */
using UnityEngine;

public class LightningEffect : MonoBehaviour 
{
	private const int numPositions = 12;
	private float fadeSpeed;
	private LineRenderer lineRenderer;
	private Color startColor;
	private Color endColor;
	/// <summary>
	/// Keeps the current point positions so each jitter builds on the last one.
	/// </summary>
	private Vector3[] positions = new Vector3[numPositions];
	public float perturbPeriod;
	public float perturbAmount;
	private float nextPerturb;
	 
	public static void Create(Vector3 p0, 
		Vector3 p1, float duration, Color startColor, Color endColor)
	{
		GameObject obj = PrefabFactory.Instance.CreateLightningEffect();
		
		LineRenderer lineRenderer = obj.GetComponent<LineRenderer>();
		
		LightningEffect lightningEffect = obj.GetComponent<LightningEffect>();
		
		for (int i = 0; i < numPositions; i++)
		{
			Vector3 position = p0;
			
			if (i == 0)
			{
				position = p0;
			}
			else if (i == numPositions - 1)
			{
				position = p1;
			}
			else
			{
				// Inner points lie at i/12 of the way along the line, so the last inner point sits
				// at 10/12 rather than 11/12. Each is offset on x and z by up to perturbAmount,
				// which is read from the prefab.
				position = Vector3.Lerp(p0, p1, i/((float)numPositions)) + new Vector3(Random.Range(-lightningEffect.perturbAmount, lightningEffect.perturbAmount), 0, Random.Range(-lightningEffect.perturbAmount, lightningEffect.perturbAmount));
			}
			
			lineRenderer.SetPosition(i, position);
			lightningEffect.positions[i] = position;
		}
		
		// Alpha falls at a rate that takes the larger alpha to 0 in exactly duration seconds. An
		// alpha of 1 over 0.2 s gives 5 per second.
		lightningEffect.fadeSpeed = Mathf.Max (startColor.a, endColor.a) / duration;
		lightningEffect.lineRenderer = lineRenderer;
		lightningEffect.startColor = startColor;
		lightningEffect.endColor = endColor;
		lineRenderer.SetColors(lightningEffect.startColor, lightningEffect.endColor);
		
		GameObject.Destroy (obj, duration);
		
		lightningEffect.nextPerturb = Time.time + lightningEffect.perturbPeriod;
	}
	
	void Update () 
	{
		if (GameData.gameState == GameState.PAUSED)
		{
			// While paused, the fade and the jitter stop, but this check does not stop the Destroy
			// timer set in Create.
			return;
		}
		
		startColor = new Color(startColor.r, startColor.g, startColor.b, startColor.a - Time.deltaTime * fadeSpeed); 
		endColor = new Color(endColor.r, endColor.g, endColor.b, endColor.a - Time.deltaTime * fadeSpeed); 
		lineRenderer.SetColors(startColor, endColor);
		
		if (Time.time > nextPerturb)
		{
			// The endpoints stay fixed. The inner points take another random offset, so they
			// wander further from the line over time.
			for (int i = 1; i < numPositions - 1; i++)
			{
				positions[i] = positions[i] + new Vector3(Random.Range(-perturbAmount, perturbAmount), 0, Random.Range(-perturbAmount, perturbAmount));
				lineRenderer.SetPosition(i, positions[i]);
			}
			
			nextPerturb = Time.time + perturbPeriod;
		}
	}
}
