// Stand-in for Unity's UI, events and XR parts (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems,
// UnityEngine.XR). Nothing is drawn; a Button handles a pointer click by invoking onClick.
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            listeners.Add(call);
        }

        public void Invoke() {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems {
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler {
        void OnPointerExit(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) {
            currentEventSystem = eventSystem;
        }

        public EventSystem currentEventSystem { get; }
    }

    public class PointerEventData : BaseEventData {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public static class ExecuteEvents {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler => (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler => (h, d) => h.OnPointerExit((PointerEventData)d);

        // Calls each component of target that implements the handler's interface.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
            // This stub calls every component that implements T, unlike Unity, which skips
            // components that are not active and enabled.
            T[] handlers = target.GetComponents<T>();
            foreach (T handler in handlers) functor(handler, eventData);
            return handlers.Length > 0;
        }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Text : MonoBehaviour {
        public string text { get; set; } = "";
    }

    public class Image : MonoBehaviour {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Button : MonoBehaviour, IPointerClickHandler {
        public UnityEvent onClick { get; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData) {
            // This stub invokes onClick on any click, while Unity's Button ignores clicks other
            // than the left button and clicks while it is inactive or not interactable.
            onClick.Invoke();
        }
    }
}

namespace UnityEngine.XR {
    public static class InputTracking {
        // How often the view was recentred, for the host to read.
        public static int recenterCalls { get; internal set; }

        /// <summary>
        /// This stub only counts the call, while Unity's Recenter resets the tracking origin.
        /// </summary>
        public static void Recenter() {
            recenterCalls++;
        }
    }
}
