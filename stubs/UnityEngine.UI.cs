// Stand-in for the Unity engine's UI: the widgets keep their state; the host's screen prints it.
using UnityEngine.Events;
using UnityEngine.EventSystems;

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
    /// <summary>A vertical scroll view: a drag moves the content with the finger, within the bounds where it covers this
    /// object's rect (the viewport), both taken as bottom-aligned; onValueChanged gets the normalized position. No drag
    /// while a CanvasGroup on this object does not block raycasts.</summary>
    public class ScrollRect : Behaviour, IDragHandler {
        public RectTransform content;
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
        public void OnDrag(PointerEventData eventData) {
            var group = GetComponent<CanvasGroup>();
            if (group != null && !group.blocksRaycasts) return;
            float range = content.sizeDelta.y - GetComponent<RectTransform>().sizeDelta.y;
            float y = Mathf.Clamp(content.anchoredPosition.y + eventData.delta.y, -range, 0);
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
            onValueChanged.Invoke(new Vector2(0, range > 0 ? -y / range : 0));
        }
    }
    public class HorizontalOrVerticalLayoutGroup : Behaviour { public float spacing; }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
