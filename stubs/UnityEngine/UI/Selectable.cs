// Stand-in for UnityEngine.UI Selectable, Button, Slider and Toggle: selection, hover state and value events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition { None, ColorTint }

        bool m_Interactable = true;
        [NonSerialized] bool pointerInside;

        public Transition transition { get; set; } = Transition.ColorTint;

        // Turning a selected Selectable non-interactable deselects it.
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                m_Interactable = value;
                if (!value && PointerInput.Selected == gameObject) PointerInput.Selected = null;
            }
        }

        // One object is selected at a time.
        public virtual void Select() => PointerInput.Selected = gameObject;

        protected bool IsHighlighted(BaseEventData eventData) =>
            IsActive() && interactable && (pointerInside || PointerInput.Selected == gameObject);

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // This stub selects on any pointer button. Unity's Selectable reacts only to the left
            // button, and only when navigation is not set to None.
            if (interactable) Select();
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => pointerInside = true;
        public virtual void OnPointerExit(PointerEventData eventData) => pointerInside = false;

        protected override void OnDisable() => pointerInside = false;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any button clicks in this stub, and Toggle's click below does the same. Unity's
            // Button and Toggle respond only to the left button.
            if (IsActive() && interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float m_MaxValue = 1, m_Value;
        SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        // Clamps to 0..max; the event fires only when the value changes.
        void Set(float input)
        {
            // This stub's lower bound is fixed at 0. Unity's Slider clamps to a minValue that can
            // be set.
            float v = input < 0 ? 0 : input > m_MaxValue ? m_MaxValue : input;
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        // The event fires only when the value changes.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) isOn = !isOn;
        }
    }
}
