// Stand-in for UnityEngine.UI: the components keep their state; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// The UI components only hold their values. Slider and Toggle raise their change events only
    /// when the stored value actually changes.
    /// </summary>
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        /// <summary>
        /// Sets the color's alpha at once and ignores the duration, whereas Unity fades the canvas
        /// renderer's alpha over time and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            color.a = alpha;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        public Image image
        {
            get { return GetComponent<Image>(); }
            set { }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float sliderValue;

        public float value
        {
            get { return sliderValue; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped != sliderValue)
                {
                    sliderValue = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition;
        public float horizontalNormalizedPosition;
    }

    public class GridLayoutGroup : Behaviour
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        public Constraint constraint;
        public int constraintCount = 2;
    }
}
