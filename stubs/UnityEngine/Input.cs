// Stand-in for the Unity engine (UnityEngine, UnityEngine.EventSystems): touches and the pointer
// handler interfaces. Touches come from Host.PressPointer/MovePointer/ReleasePointer.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        sealed class Pointer
        {
            public Touch touch;
            // The phase holds until the end of this frame number, then moves on.
            public int settleFrame;
            public GameObject pressTarget;
        }

        static readonly List<Pointer> s_pointers = new List<Pointer>();

        public static Touch[] touches
        {
            get
            {
                var result = new Touch[s_pointers.Count];
                for (int i = 0; i < result.Length; i++)
                    result[i] = s_pointers[i].touch;
                return result;
            }
        }

        static Pointer Find(int id) => s_pointers.Find(p => p.touch.fingerId == id);

        static PointerEventData EventData(int id, Vector2 position)
        {
            // The event data carries only the pointer id and position and no EventSystem, where
            // Unity's PointerEventData also fills press, delta and raycast fields.
            return new PointerEventData(null) { pointerId = id, position = position };
        }

        /// <summary>
        /// Unlike Unity, where Input only records touches and an EventSystem input module raycasts
        /// and sends pointer events, a press here also calls OnPointerDown directly on the given
        /// target or its nearest parent with a handler, with no raycast.
        /// </summary>
        internal static void Press(int id, Vector2 position, GameObject target)
        {
            Pointer p = Find(id);
            if (p == null)
            {
                p = new Pointer();
                s_pointers.Add(p);
            }
            p.touch = new Touch { fingerId = id, position = position, phase = TouchPhase.Began };
            p.settleFrame = Time.frameCount + 1;
            p.pressTarget = null;
            // The first object from the target upwards with an active, enabled down handler gets it.
            for (Transform t = target != null ? target.transform : null; t != null; t = t.m_parent)
            {
                var handlers = new List<IPointerDownHandler>();
                foreach (Component c in t.m_gameObject.m_components.ToArray())
                {
                    if (c is IPointerDownHandler h && IsReceiving(c))
                        handlers.Add(h);
                }
                if (handlers.Count > 0)
                {
                    p.pressTarget = t.m_gameObject;
                    foreach (IPointerDownHandler h in handlers)
                        h.OnPointerDown(EventData(id, position));
                    break;
                }
            }
        }

        static bool IsReceiving(Component c)
        {
            if (c.m_destroyed || !Engine.IsActiveLive(c.m_gameObject))
                return false;
            return !(c is Behaviour b) || b.m_enabled;
        }

        internal static void Move(int id, Vector2 position)
        {
            Pointer p = Find(id);
            if (p == null || p.touch.phase == TouchPhase.Ended || p.touch.phase == TouchPhase.Canceled)
                return;
            Touch t = p.touch;
            t.position = position;
            t.phase = TouchPhase.Moved;
            p.touch = t;
            p.settleFrame = Time.frameCount + 1;
        }

        internal static void Release(int id)
        {
            Pointer p = Find(id);
            if (p == null || p.touch.phase == TouchPhase.Ended)
                return;
            Touch t = p.touch;
            t.phase = TouchPhase.Ended;
            p.touch = t;
            p.settleFrame = Time.frameCount + 1;
            GameObject target = p.pressTarget;
            p.pressTarget = null;
            if (target != null)
            {
                foreach (Component c in target.m_components.ToArray())
                {
                    if (c is IPointerUpHandler h && IsReceiving(c))
                        h.OnPointerUp(EventData(id, t.position));
                }
            }
        }

        // End of frame: ended touches go away, began/moved ones become stationary.
        internal static void EndFrame()
        {
            int frame = Time.frameCount;
            s_pointers.RemoveAll(p => p.settleFrame <= frame && (p.touch.phase == TouchPhase.Ended || p.touch.phase == TouchPhase.Canceled));
            foreach (Pointer p in s_pointers)
            {
                if (p.settleFrame <= frame && (p.touch.phase == TouchPhase.Began || p.touch.phase == TouchPhase.Moved))
                {
                    Touch t = p.touch;
                    t.phase = TouchPhase.Stationary;
                    p.touch = t;
                }
            }
        }

        internal static void ResetState()
        {
            s_pointers.Clear();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
    }
}
