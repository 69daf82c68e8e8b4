/*
 * When the player enters, shows this trigger's hint and hides every other hint type. The trigger
 * then destroys itself, so it fires only once.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour {
	public TutorialTriggerType triggerType = TutorialTriggerType.Hop;

	private void OnTriggerEnter(Collider other)
	{
		MainPlayer mainPlayer = other.gameObject.GetComponent<MainPlayer>();
		if (mainPlayer == null)
			return;

		for (TutorialTriggerType tutType = TutorialTriggerType.Hop; tutType < TutorialTriggerType.Count; tutType++)
		{
			// A Clear trigger shows nothing, so it hides every hint.
			if (tutType == triggerType && triggerType != TutorialTriggerType.Clear)
				TutorialController.ShowGUI(tutType, 4.0f);
			else
				TutorialController.HideGUI(tutType);
		}

		Destroy(gameObject);
	}
}
