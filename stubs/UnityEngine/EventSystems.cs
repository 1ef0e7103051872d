// Stand-in for UnityEngine.EventSystems: the object last tapped, and pointer events that the host raises.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem instance;

        public static EventSystem current
        {
            get
            {
                // Unity's EventSystem.current is null until an EventSystem is enabled in the
                // scene, but this stub creates one the first time it is read.
                if (instance == null)
                {
                    var go = new GameObject("EventSystem");
                    Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<EventSystem>();
                }
                return instance;
            }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Only the field changes here, while Unity also sends deselect and select events.
            currentSelectedGameObject = selected;
        }
    }

    public class BaseEventData
    {
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public RaycastResult pointerCurrentRaycast;
        public RaycastResult pointerPressRaycast;
    }

    public enum EventTriggerType
    {
        PointerClick
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            foreach (Entry entry in triggers)
            {
                if (entry.eventID == EventTriggerType.PointerClick)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }
}
