// Stand-in for the Unity engine (UnityEngine.Events, UnityEngine.UI): UnityEvent and the UI
// components as plain data holders (nothing is drawn; clicks come from the host).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Runtime listeners only; they are not copied by Instantiate (Unity does not serialize them).
    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call == null)
                throw new ArgumentNullException(nameof(call));
            m_listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            m_listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction listener in m_listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            color = ((Graphic)source).color;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            base.CopyFrom(source, cloner);
            var s = (Image)source;
            sprite = cloner.Remap(s.sprite);
            preserveAspect = s.preserveAspect;
        }
    }

    public class Text : MaskableGraphic
    {
        string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            base.CopyFrom(source, cloner);
            var s = (Text)source;
            m_text = s.m_text;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            interactable = ((Selectable)source).interactable;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        // Starts empty in every instance, clones included.
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value ?? new ButtonClickedEvent();
        }
    }

    /// <summary>
    /// Empty here, unlike Unity's Toggle: there is no isOn state or onValueChanged event, only the
    /// inherited interactable flag.
    /// </summary>
    public class Toggle : Selectable
    {
    }

    /// <summary>
    /// Holds no content, viewport or scroll position here, unlike Unity's ScrollRect.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : Behaviour
    {
    }
}
