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

        // As in Unity: a CanvasGroup above with interactable off makes it not interactable.
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup cg in t.GetComponents<CanvasGroup>())
                    if (cg.enabled && !cg.interactable) return false;
            return true;
        }
        // Held down by a touch: between its pointer down and pointer up.
        protected bool IsPressed() => IsActive() && IsInteractable() && pressed;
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

    // A left-to-right slider: a touch or drag sets the value from where the pointer stands along its track (the
    // handle's or fill's parent rect, or its own rect when it has neither), and the fill and handle follow the value.
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public RectTransform fillRect;
        public RectTransform handleRect;
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] float m_Value;
        [NonSerialized] Vector2 offset;

        float Clamp(float v)
        {
            v = Mathf.Clamp(v, minValue, maxValue);
            return wholeNumbers ? Mathf.Round(v) : v;
        }

        public float value
        {
            get => wholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set
            {
                float v = Clamp(value);
                if (v == m_Value) return;
                m_Value = v;
                UpdateVisuals();
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue
        {
            get => Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }

        void UpdateVisuals()
        {
            float n = normalizedValue;
            if (fillRect != null) fillRect.anchorMax = new Vector2(n, fillRect.anchorMax.y);
            if (handleRect != null)
            {
                handleRect.anchorMin = new Vector2(n, handleRect.anchorMin.y);
                handleRect.anchorMax = new Vector2(n, handleRect.anchorMax.y);
            }
        }

        RectTransform ClickRect =>
            handleRect != null && handleRect.parent is RectTransform h ? h
            : fillRect != null && fillRect.parent is RectTransform f ? f
            : (RectTransform)transform;

        bool MayDrag() => IsActive() && IsInteractable();

        void UpdateDrag(PointerEventData eventData)
        {
            RectTransform clickRect = ClickRect;
            if (clickRect.rect.width <= 0) return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(clickRect, eventData.position, null, out Vector2 local);
            local -= clickRect.rect.position;
            normalizedValue = Mathf.Clamp01((local - offset).x / clickRect.rect.width);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!MayDrag()) return;
            base.OnPointerDown(eventData);
            offset = Vector2.zero;
            // A press on the handle keeps the value where it is; elsewhere the value jumps to the pointer.
            if (handleRect != null && RectTransformUtility.RectangleContainsScreenPoint(handleRect, eventData.position))
                RectTransformUtility.ScreenPointToLocalPointInRectangle(handleRect, eventData.position, null, out offset);
            else
                UpdateDrag(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (MayDrag()) UpdateDrag(eventData);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
    }
}
