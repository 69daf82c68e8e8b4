/*
 * Scales this RectTransform's width and height by largeScreenScaleFactor once at start when the
 * screen is wider than the inch threshold.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour
{
	public float largeScreenWidthInInches = 7.0f;
	public float largeScreenScaleFactor = 1.0f;

	// Use this for initialization
	void Start ()
	{
		// Example: 1536 px at 220 dpi is about 6.98 in, which is below the default 7, so nothing
		// is scaled. A reported dpi of 0 makes this division positive infinity.
		float widthInInches = Screen.width / Screen.dpi;

		RectTransform rt = GetComponent<RectTransform>();

		if (widthInInches > largeScreenWidthInInches && rt != null) {
			rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.rect.width * largeScreenScaleFactor);			
			rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rt.rect.height * largeScreenScaleFactor);	
		}
	}
}
