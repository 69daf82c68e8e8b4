/*
 * Shows or hides tutorial hints by trigger type through static calls, which reach the single
 * instance registered in Awake. Hop and turn hints are TutorialGUI objects shown for a set time.
 * Shoot hints are UIFlasher objects that flash with a period of flasherPeriod until they are
 * stopped.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {
	private const float flasherPeriod = 0.5f;

	// Warning prefabs
	public TutorialGUI hopGUI;
	public TutorialGUI turnLeftGUI;
	public TutorialGUI turnRightGUI;
	public UIFlasher shootLeftFlasher;
	public UIFlasher shootUpFlasher;

	// Internal
	private static TutorialController controller;


	/// <summary>
	/// Types with no case here, such as Clear or Count, fall through the switch and do nothing. Any
	/// hint field left unassigned is skipped.
	/// </summary>
	public static void ShowGUI(TutorialTriggerType triggerType, float showTime = 4.0f)
	{
		if (controller == null)
			return;

		switch (triggerType)
		{
		case TutorialTriggerType.Hop:
			if (controller.hopGUI != null)
				controller.hopGUI.Show(showTime);
			break;
		case TutorialTriggerType.TurnLeft:
			if (controller.turnLeftGUI != null)
				controller.turnLeftGUI.Show(showTime);
			break;
		case TutorialTriggerType.TurnRight:
			if (controller.turnRightGUI != null)
				controller.turnRightGUI.Show(showTime);
			break;
		case TutorialTriggerType.ShootLeft:
			if (controller.shootLeftFlasher != null)
				controller.shootLeftFlasher.StartFlashing(flasherPeriod);
			break;
		case TutorialTriggerType.ShootUp:
			if (controller.shootUpFlasher != null)
				controller.shootUpFlasher.StartFlashing(flasherPeriod);
			break;
		}
	}

	/// <summary>
	/// Mirrors ShowGUI: timed hints are hidden at once and flashers are stopped.
	/// </summary>
	public static void HideGUI(TutorialTriggerType triggerType)
	{
		if (controller == null)
			return;

		switch (triggerType)
		{
		case TutorialTriggerType.Hop:
			if (controller.hopGUI != null)
				controller.hopGUI.Hide();
			break;
		case TutorialTriggerType.TurnLeft:
			if (controller.turnLeftGUI != null)
				controller.turnLeftGUI.Hide();
			break;
		case TutorialTriggerType.TurnRight:
			if (controller.turnRightGUI != null)
				controller.turnRightGUI.Hide();
			break;
		case TutorialTriggerType.ShootLeft:
			if (controller.shootLeftFlasher != null)
				controller.shootLeftFlasher.StopFlashing();
			break;
		case TutorialTriggerType.ShootUp:
			if (controller.shootUpFlasher != null)
				controller.shootUpFlasher.StopFlashing();
			break;
		}
	}

	private void Awake()
	{
		controller = this;
	}
}
