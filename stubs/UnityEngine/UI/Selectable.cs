// Stand-in for Unity's UI controls (Selectable, Button, Slider, InputField): stored state and real events, no input.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value); }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) {
                v = Mathf.Round(v);
            }
            if (v == m_Value) {
                return;
            }
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        private string m_Text = "";
        private Text m_TextComponent;

        // Setting the text shows it in textComponent.
        public string text
        {
            get { return m_Text; }
            // Unlike Unity's InputField, no onValueChanged event, character limit or content
            // validation applies here.
            set
            {
                string v = value ?? "";
                if (v == m_Text) {
                    return;
                }
                m_Text = v;
                if (textComponent != null) {
                    textComponent.text = v;
                }
            }
        }

        // The child Text that displays the input. A blank field (from missing scene content) gets a blank one.
        public Text textComponent
        {
            get
            {
                if (m_TextComponent == null && gameObject.blank) {
                    m_TextComponent = transform.Find("Text").GetComponent<Text>();
                    m_TextComponent.text = m_Text;
                }
                return m_TextComponent;
            }
            set { m_TextComponent = value; }
        }
    }
}
