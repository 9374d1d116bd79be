// Stand-in for the Unity engine: the UI components (UnityEngine.UI); they keep their values, nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        Sprite imageSprite;
        float fill = 1f;

        public Sprite sprite
        {
            get { return imageSprite; }
            set { imageSprite = value; }
        }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    // Setting isOn fires onValueChanged when it changes; turning one on turns the others of its group off.
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        ToggleGroup toggleGroup;
        bool on;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set { toggleGroup = value; }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                // Turning a toggle off always succeeds here. In Unity, a group's only toggle that
                // is on stays on when the group's allowSwitchOff is false.
                on = value;
                if (on && toggleGroup != null)
                {
                    foreach (Toggle other in FindObjectsOfType<Toggle>())
                        if (other != this && other.toggleGroup == toggleGroup) other.isOn = false;
                }
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
    }

    public class Scrollbar : Selectable
    {
        float scrollValue;

        public float value
        {
            get { return scrollValue; }
            set { scrollValue = Mathf.Clamp01(value); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public Vector2 velocity { get; set; }
    }
}
