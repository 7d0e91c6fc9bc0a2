// Stand-in for UnityEngine.UI (Unity engine): widgets hold their state and raise their events; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }

        public override void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public virtual bool IsInteractable() { return interactable && isActiveAndEnabled; }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual void OnSelect(BaseEventData eventData) { }
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // A tap: the listeners run when the button is active and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The pointer button is not checked, unlike Unity, which ignores every button but the
            // left one.
            if (IsInteractable())
            {
                onClick.Invoke();
            }
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        bool m_IsOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }

    public class Slider : Selectable
    {
        float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Changing the range does not re-clamp the current value, unlike Unity, whose minValue and
        /// maxValue setters apply the clamp again.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (m_Value != v)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }
    }

    public class Scrollbar : Selectable
    {
    }

    public class InputField : Selectable
    {
        string m_Text = "";
        bool m_Focused;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }
        public bool isFocused { get { return m_Focused; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (m_Text != v)
                {
                    m_Text = v;
                    if (textComponent != null) textComponent.text = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        /// <summary>
        /// Focus is set at once, unlike Unity, where the field becomes focused on its next update.
        /// </summary>
        public void ActivateInputField() { m_Focused = true; }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }
    }

    public class ScrollRect : UIBehaviour
    {
    }

    public class RectMask2D : UIBehaviour
    {
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow
    {
    }
}
