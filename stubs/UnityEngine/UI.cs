// A stand-in for the Unity engine: UnityEvent, the EventSystem and ExecuteEvents, the UI
// components, TextMeshPro's text and the Input System's callback context. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => (listeners ??= new List<UnityAction>()).Add(call);
        public void RemoveListener(UnityAction call) => listeners?.Remove(call);
        public void RemoveAllListeners() => listeners?.Clear();

        /// <summary>
        /// Only listeners added at run time exist here; Unity's persistent calls set in the
        /// inspector are absent.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction call in (listeners ?? new List<UnityAction>()).ToList()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public class BaseEventData { }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable() => current = this;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>Sends the event to each enabled component of the target that implements T.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<Component> handlers = target.GetComponents<Component>()
                .Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToList();
            // Here an exception from one handler ends the loop, whereas Unity's ExecuteEvents logs
            // it and goes on to the next handler.
            foreach (Component handler in handlers) functor((T)(object)handler, eventData);
            return handlers.Count > 0;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public TextAnchor childAlignment;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        /// <summary>What an action's callback receives; the host makes one for each phase.</summary>
        public struct CallbackContext
        {
            private readonly object value;
            public InputActionPhase phase { get; }

            public CallbackContext(InputActionPhase phase, object value)
            {
                this.phase = phase;
                this.value = value;
            }

            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            /// <summary>
            /// A value of another type gives default here; Unity throws instead.
            /// </summary>
            public TValue ReadValue<TValue>() where TValue : struct => value is TValue v ? v : default;
            public bool ReadValueAsButton() => value is bool b ? b : value is float f && f >= 0.5f;
        }
    }
}

namespace UnityEngine.InputSystem.XR
{
    /// <summary>Only so that the namespace exists: CharaMove names it in a using.</summary>
    public class XRController { }
}
