/*
 * Routes strong horizontal menu input to a required ScrollRect as scroll events. Start destroys
 * the whole object when that component is missing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Custom variant of MenuSelectionItem for scrolling through selection items.
/// </summary>
public class ScrollableMenuSelectionItem : MenuSelectionItem {
	private ScrollRect scrollRect;
	public float scrollScale = 1;

	private void Start()
	{
		scrollRect = GetComponent<ScrollRect>();

		if (scrollRect == null)
			Destroy(gameObject); // Missing component
	}

	public override bool ConsumeInput(Vector2 vec)
	{
		// Input scrolls only when horizontal input is at least twice the vertical. For example,
		// (1, 0.4) passes, while (1, 0.6) returns false and leaves the input for other handlers.
		if (Mathf.Abs(vec.x) >= (2*Mathf.Abs(vec.y)))
		{
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.scrollDelta = new Vector2(-vec.x*scrollScale, 0);
			scrollRect.OnScroll(data);
			return true;
		}

		return false;
	}
}
