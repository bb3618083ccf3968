using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The joystick's pad: reports the drag direction on the map plane every frame while held.
/// </summary>
public class FixedJoyStickHandler : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {

    public UnityEvent beginControl = new UnityEvent();
    public UnityEvent<Vector3> controlling = new UnityEvent<Vector3>();
    public UnityEvent endControl = new UnityEvent();

    Vector3 direction;
    bool pressed;

    public void OnPointerDown(PointerEventData eventData) {
        pressed = true;
        direction = Vector3.zero;
        beginControl.Invoke();
    }

    /// <summary>
    /// Screen x goes to map x, screen y to map z.
    /// </summary>
    public void OnDrag(PointerEventData eventData) {
        Vector2 delta = eventData.position - eventData.pressPosition;
        direction = new Vector3(delta.x, 0, delta.y).normalized;
    }

    public void OnPointerUp(PointerEventData eventData) {
        pressed = false;
        endControl.Invoke();
    }

    void Update() {
        if (pressed) {
            controlling.Invoke(direction);
        }
    }
}
