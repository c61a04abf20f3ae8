// Plain stand-in of the Unity engine (UnityEngine.UI, .Events, .EventSystems): UI components as data,
// events with listeners, and the pointer handler interfaces that the player's touch commands drive.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        [NonSerialized] protected readonly List<Delegate> listeners = new List<Delegate>();
        protected void Call(Action<Delegate> invoke)
        {
            foreach (Delegate d in listeners.ToList())
            {
                try { invoke(d); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => Call(d => ((UnityAction)d)());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg) => Call(d => ((UnityAction<T0>)d)(arg));
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
    public class Shadow : Behaviour { public Color effectColor = new Color(0, 0, 0, 0.5f); }
    public class Outline : Shadow { }
    /// <summary>Unrestricted movement: a drag moves the content with the finger (screen pixels to world units, 7 across).</summary>
    public class ScrollRect : Behaviour, EventSystems.IBeginDragHandler, EventSystems.IDragHandler
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        Vector2 from;
        Vector3 start;
        public void OnBeginDrag(EventSystems.PointerEventData e) { from = e.position; if (content != null) start = content.localPosition; }
        /// <summary>
        /// The content stays where the finger leaves it, with no inertia, elasticity or bounds,
        /// unlike Unity's default ScrollRect.
        /// </summary>
        public void OnDrag(EventSystems.PointerEventData e)
        {
            if (content == null) return;
            Vector2 d = (e.position - from) * 7f / Screen.width;
            content.localPosition = start + new Vector3(horizontal ? d.x : 0, vertical ? d.y : 0, 0);
        }
    }

    public class Selectable : Behaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public ContentType contentType;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        string value = "";
        /// <summary>Setting the text sends onValueChanged when it changes, as Unity's InputField does.</summary>
        public string text
        {
            get => value;
            set
            {
                // The value is stored as given. Unity also filters its characters by contentType,
                // which this stub never reads.
                string v = value ?? "";
                if (v == this.value) return;
                this.value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
