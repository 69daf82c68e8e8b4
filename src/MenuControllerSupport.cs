/*
 * Lets a gamepad, read through InControl, drive a menu made of MenuSelectionItem children. Each
 * frame Action1 submits the selected item and Action2 submits the back button. Stick and d-pad
 * input moves the highlight once per push, first through the item's direction hints and then to
 * the nearest item roughly in that direction.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuControllerSupport : MonoBehaviour {
	public MenuSelectionItem firstMenuItem ;
	public MenuSelectionItem backButton;
	private MenuSelectionItem selectedMenuItem;
	bool isPressed = false;
	private const float maxAngleDiff = 30f;
	private const float inputThreshold = 0.1f;

	void OnEnable() {
		MenuSelectionItem [] items = GetComponentsInChildren<MenuSelectionItem>();

		foreach (MenuSelectionItem item in items) {
			item.UnHighlight();
		}

		// The first item is highlighted only when a device is attached; otherwise nothing is
		// selected until input arrives.
		if (InControl.InputManager.ActiveDevice.IsAttached && firstMenuItem != null) {
			selectedMenuItem = firstMenuItem;
			selectedMenuItem.Highlight();
        }
	}
	
	void ProcessControllerInput() {
        InControl.InputDevice device = InControl.InputManager.ActiveDevice;

		if (device.Action1.WasPressed) {
            if (selectedMenuItem != null) {
				PointerEventData pointer = new PointerEventData(EventSystem.current);
				ExecuteEvents.Execute<ISubmitHandler>(selectedMenuItem.gameObject, pointer, ExecuteEvents.submitHandler);
				// After submitting, selection moves to the item's counterpart when it has one.
				if (selectedMenuItem.counterpart != null) {
					selectedMenuItem = selectedMenuItem.counterpart;
					selectedMenuItem.Highlight();
				}
			}
		} else if (device.Action2.WasPressed) {
			if (backButton != null) {
				PointerEventData pointer = new PointerEventData(EventSystem.current);							
				ExecuteEvents.Execute<ISubmitHandler>(backButton.gameObject, pointer, ExecuteEvents.submitHandler);
							
			}
		}

		// The d-pad counts half, so a full d-pad press gives 0.5 and the sticks dominate when both
		// are used.
		Vector2 dir = device.LeftStick.Vector + device.RightStick.Vector + device.DPad.Vector * 0.5f;
		// Inside the 0.1 dead zone on both axes the latch resets and no input reaches the selected
		// item.
		if (Mathf.Abs(dir.x) < inputThreshold && Mathf.Abs(dir.y) < inputThreshold) {
			if (dir.magnitude != 0)
				Debug.Log (dir.x + ", " + dir.y);
			isPressed = false;
            return;
        }

		// The selected item gets first use of a push; if it consumes the input, the selection
		// stays.
		if (selectedMenuItem != null && selectedMenuItem.ConsumeInput (dir))
			return;

		if (device.LeftStick.WasReleased || device.RightStick.WasReleased || device.DPad.WasReleased)
			isPressed = false;
        // The latch allows one move per push; it clears when input returns to the dead zone or a
        // control is released.
        if (isPressed)
            return;
        Interact(dir);
        isPressed = true;
	}

	void Interact(Vector2 dir) {
		MenuSelectionItem [] items = GetComponentsInChildren<MenuSelectionItem>();
		if (items.Length == 0)
			return;
		if (selectedMenuItem == null) {
			if (firstMenuItem != null) {
				selectedMenuItem = firstMenuItem;
			} else {
				selectedMenuItem = items[0];
			}

		} else {
			MenuSelectionItem newItem = null;
			List<MenuSelectionItem> hints = null;
			// Ties between axes go vertical, negative y picks the bottom hints, and the first
			// active hint wins.
			if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y)) {
				if (dir.x < 0) {
					hints = selectedMenuItem.leftHints;
				} else {
					hints = selectedMenuItem.rightHints;
				}
			} else {
				if (dir.y < 0) {
					hints = selectedMenuItem.bottomHints;
				} else {
					hints = selectedMenuItem.topHints;
				}
			}
			if (hints != null) {
				foreach (MenuSelectionItem item in hints) {
					if (item.isActiveAndEnabled) {
						newItem = item;
						break;
					}
				}
			}
			MenuSelectionItem closest = null;
			if (newItem != null) {
				closest = newItem;
			} else {
				Vector2 curPosition = selectedMenuItem.transform.position;			
				float minDist = 1000f;
				// Without a usable hint, the nearest active item within 30 degrees of the push is
				// chosen; pushing right (1, 0), an item at offset (50, 20) lies about 22 degrees
				// off and qualifies, while one at (10, 30), about 72 degrees off, does not.
				foreach (MenuSelectionItem item in items) {					
					if (item == selectedMenuItem || !item.isActiveAndEnabled)
						continue;
                    Vector2 itemPosition = new Vector2(item.transform.position.x, item.transform.position.y);
						Vector2 diff = itemPosition - curPosition;
                        float angle = Mathf.Abs(Vector2.Angle(dir, diff));
						if (angle < maxAngleDiff && diff.magnitude < minDist) {
							closest = item;
							minDist = diff.magnitude;
						}
				}	
			}

			if (closest != null) {
				selectedMenuItem = closest;
			}
		}	

		// Re-highlights from scratch so only the selection is lit.
		foreach (MenuSelectionItem item in items) {
			if (item == selectedMenuItem) {
				item.Highlight();
			} else {
				item.UnHighlight();
			}
		}
	}

	void Update() {
		ProcessControllerInput();
	}
}
