// Stand-in for the Unity engine: uGUI pieces the scripts use (Graphic, Image, ScrollRect, Button) and UnityEvent.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI {
    public class Graphic : UIBehaviour {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class ScrollRect : UIBehaviour {
        public RectTransform content;
        // Moves the content by the scroll delta.
        public void OnScroll(PointerEventData data) {
            if (content != null) content.localPosition += new Vector3(data.scrollDelta.x, data.scrollDelta.y, 0);
        }
    }

    public class Button : UIBehaviour, ISubmitHandler {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public void OnSubmit(BaseEventData eventData) { onClick.Invoke(); }
    }
}
