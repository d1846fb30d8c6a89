// Stand-in for the Unity engine: the UI components (Graphic, Image, Text, Button, Slider, ScrollRect, GridLayoutGroup); nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        internal static Material defaultMaterial = new Material();
        [SerializeField] Material m_Material;
        public Color color = Color.white;

        /// <summary>A default material shared by every graphic until one is set.</summary>
        public Material material { get { return m_Material ?? defaultMaterial; } set { m_Material = value; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;

        /// <summary>The Image on this object.</summary>
        public Image image => GetComponent<Image>();
        public bool IsInteractable() => interactable;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>Pointer down and drag set the value from the pointer's x across the slider's rect.</summary>
    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_Value;

        /// <summary>Clamped to min/max (and rounded for whole numbers); a change raises onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                v = wholeNumbers ? Mathf.Round(v) : v;
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        public float normalizedValue
        {
            get { return maxValue == minValue ? 0 : (m_Value - minValue) / (maxValue - minValue); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        public void OnPointerDown(PointerEventData eventData) => Follow(eventData);
        public void OnDrag(PointerEventData eventData) => Follow(eventData);

        void Follow(PointerEventData eventData)
        {
            var rt = (RectTransform)transform;
            float width = rt.sizeDelta.x * rt.lossyScale.x;
            if (IsInteractable() && width > 0)
            {
                normalizedValue = (eventData.position.x - (rt.position.x - width / 2)) / width;
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public int constraintCount;
    }
}
