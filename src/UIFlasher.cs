/*
 * Makes an image flash by swapping its color between normalColor and flashingColor each time more
 * than flashPeriod seconds pass, until StopFlashing restores normalColor.
 */
using UnityEngine;

public class UIFlasher : MonoBehaviour
{
	public UnityEngine.UI.Image img;
	public Color normalColor;
	public Color flashingColor;

	float flashParam = 0.0f;
	bool isFlashing = false;
	float flashPeriod = 1.0f;

	public void StartFlashing (float period)
	{
		flashPeriod = period;
		flashParam = 0.0f;
		isFlashing = true;
	}

	public void StopFlashing ()
	{
		flashPeriod = 0.0f;
		isFlashing = false;
		img.color = normalColor;
	}

	// Update is called once per frame
	void Update ()
	{
		if (!isFlashing) {
			return;
		}

		flashParam += Time.deltaTime;

		if (flashParam > flashPeriod) {
			// If the color matches neither setting, the first swap sets normalColor. With a period
			// of 0.5 the color changes about every half second.
			if (img.color == normalColor) {
				img.color = flashingColor;
			} else {
				img.color = normalColor;
			}

			flashParam = 0.0f;
		}
	}
}
