// Stand-in for the Unity engine's UI: the widgets keep their state; the host's screen prints it.
using UnityEngine.Events;

namespace UnityEngine.UI {
    /// <summary>Base of clickable widgets.</summary>
    public class Selectable : Behaviour {
        public bool interactable = true;
        /// <summary>The Image on this object (added when missing).</summary>
        public Image image => GetComponent<Image>() ?? go.AddComponent<Image>();
    }

    public class Button : Selectable {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable {
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        /// <summary>Fires onValueChanged when the value changes.</summary>
        public bool isOn {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Text : Behaviour {
        public string text = "";
        public Color color;
        public int resizeTextMaxSize = 40;
    }

    public class Image : Behaviour { public Sprite sprite; }
    public class Slider : Behaviour { public float value; }
    public class ScrollRect : Behaviour { public RectTransform content; }
    public class HorizontalOrVerticalLayoutGroup : Behaviour { public float spacing; }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
