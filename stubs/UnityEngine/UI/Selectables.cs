// Stand-in for the Unity engine, not Unity's code: the UI controls (Selectable, Button, Slider, InputField); the host clicks, slides and types.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick;

        public ButtonClickedEvent onClick
        {
            get { return UnityEventBase.Of(ref m_OnClick, this); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private SliderEvent m_OnValueChanged;
        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;

        /// <summary>
        /// Only held here: changing value leaves it as it is, while Unity's Slider moves its
        /// anchors to show the value.
        /// </summary>
        public RectTransform fillRect { get; set; }

        public SliderEvent onValueChanged
        {
            get { return UnityEventBase.Of(ref m_OnValueChanged, this); }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; this.value = m_Value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; this.value = m_Value; }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; this.value = m_Value; }
        }

        // Clamped to minValue..maxValue (rounded with wholeNumbers); onValueChanged fires when the value changes.
        public float value
        {
            get { return m_Value; }
            set
            {
                float newValue = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_WholeNumbers)
                {
                    newValue = (float)System.Math.Round(newValue);
                }
                if (newValue == m_Value)
                {
                    return;
                }
                m_Value = newValue;
                onValueChanged.Invoke(newValue);
            }
        }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// A plain string here; Unity's setter also raises onValueChanged.
        /// </summary>
        public string text { get; set; } = "";
    }
}
