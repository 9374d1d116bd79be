// Stand-in for the Unity engine: the UI components (UnityEngine.UI); they keep their values, nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        Color graphicColor = Color.white;

        public Color color
        {
            get { return graphicColor; }
            set { graphicColor = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string content = "";

        public string text
        {
            get { return content; }
            set { content = value; }
        }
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
        bool isInteractable = true;

        public bool interactable
        {
            get { return isInteractable; }
            set { isInteractable = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }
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
        Vector2 scrollVelocity;

        public Vector2 velocity
        {
            get { return scrollVelocity; }
            set { scrollVelocity = value; }
        }
    }
}
