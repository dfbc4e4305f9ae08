// Stand-in for Unity UI (UnityEngine.UI): Button (click, submit, interactable, IsPressed) and Slider.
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
        protected bool IsPressed() => pressed && IsInteractable();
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
            if (!isActiveAndEnabled || !IsInteractable()) return;
            onClick.Invoke();
        }
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] float m_Value;

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
        public void SetValueWithoutNotify(float v) => m_Value = Mathf.Clamp(v, minValue, maxValue);
        public float normalizedValue { get => Mathf.InverseLerp(minValue, maxValue, m_Value); set => this.value = Mathf.Lerp(minValue, maxValue, value); }
    }
}
