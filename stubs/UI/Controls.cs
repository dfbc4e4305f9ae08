// Stand-in for Unity UI (UnityEngine.UI): Button (click, submit, interactable, IsPressed) and Slider; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable = true;
        [NonSerialized] bool pressed;
        public Graphic targetGraphic;

        public bool IsInteractable() => interactable;
        // Held down by a touch: between its pointer down and pointer up.
        protected bool IsPressed() => IsActive() && IsInteractable() && pressed;
        /// <summary>
        /// The argument is ignored: Unity acts only on the left button and also selects the object.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) => pressed = true;
        public virtual void OnPointerUp(PointerEventData eventData) => pressed = false;
        private void OnDisable() => pressed = false;
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public new bool IsPressed() => base.IsPressed();

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    // A left-to-right slider from 0 to maxValue: a touch or drag sets the value from where the pointer stands along
    // its own rect.
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float maxValue = 1f;
        [SerializeField] float m_Value;

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, 0f, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        bool MayDrag() => IsActive() && IsInteractable();

        void UpdateDrag(PointerEventData eventData)
        {
            RectTransform rt = (RectTransform)transform;
            Rect r = rt.rect;
            if (r.width <= 0) return;
            // The camera is always null here, as for an overlay canvas; Unity passes
            // pressEventCamera and measures along the handle or fill container, not the slider's
            // own rect.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, null, out Vector2 local);
            value = Mathf.Lerp(0f, maxValue, (local.x - r.x) / r.width);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!MayDrag()) return;
            base.OnPointerDown(eventData);
            UpdateDrag(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (MayDrag()) UpdateDrag(eventData);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
    }
}
