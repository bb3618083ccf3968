/*
 * Decides whether a slide gesture counts: only in the main UI, with no active task camera, no
 * joystick-tagged selection and no block flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventManager {
    /// <summary>
    /// Lets other code suspend slide handling globally.
    /// </summary>
    public static bool BlockEventRecive = false;
	
	public static bool IsValidSlide()
	{
		if (TaskCameraMovement.mcamera != null && TaskCameraMovement.mcamera.isActiveAndEnabled)
			return false;
		
		bool isMainView = IxsaLin.UIManager.Instance.CurrentUI == IxsaLin.EnumUIType.MainUI;

		bool joystickSelected = false;
		//selected check
		GameObject currentSelected = EventSystem.current.currentSelectedGameObject;
		if (currentSelected != null) {
			joystickSelected = currentSelected.tag == "Joystick";
		}
	
		return isMainView && !joystickSelected && !BlockEventRecive;
	}
}
