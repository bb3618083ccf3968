/*
 * A close button that shrinks while pressed and, on release, hides the task map, restores its
 * scale and plays a click sound.
 */
using UnityEngine;

public class TaskMapQuit : MonoBehaviour {

    private void OnMouseDown() {
        transform.localScale = new Vector3(0.85f, 0.85f, 1);
    }

    void OnMouseUp() {
        TaskMapManager.Instance.Hide();
        transform.localScale = new Vector3(1, 1, 1);
        IxsaLin.DDOLSingleton<IxsaLin.UIAudioManager>.Instance.OnButtonClick();
    }



}
