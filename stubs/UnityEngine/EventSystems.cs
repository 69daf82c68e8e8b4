// Stand-in for the Unity engine: the UI event system (current event system, event data, submit handlers).
namespace UnityEngine.EventSystems {
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour {
        public static EventSystem current { get; set; }
        void Awake() { current = this; }
        void OnEnable() { current = this; }
    }

    public class BaseEventData {
        public EventSystem eventSystem;
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData {
        public Vector2 scrollDelta;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public static class ExecuteEvents {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<ISubmitHandler> submitHandler = (h, d) => h.OnSubmit(d);

        // Calls the function on every active and enabled T component of the target; true if any.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
            if (target == null) return false;
            bool any = false;
            foreach (T h in target.GetComponents<T>()) {
                if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                any = true;
                try { functor(h, eventData); } catch (System.Exception e) { Host.Exception(e); }
            }
            return any;
        }
    }
}
