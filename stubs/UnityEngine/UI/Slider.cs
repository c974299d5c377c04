// Stand-in for Unity's UnityEngine.UI.Slider: a clamped value whose change raises onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// Unlike Unity's Slider, changing a bound here does not re-clamp value.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;
        float valueField;

        public float value
        {
            get => valueField;
            set
            {
                float newValue = Mathf.Clamp(value, minValue, maxValue);
                if (newValue == valueField) return;
                valueField = newValue;
                onValueChanged.Invoke(newValue);
            }
        }
    }
}
