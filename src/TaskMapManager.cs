/*
 * Holds the task map's current level and refreshes the buttons around it. Show takes the level
 * from the player's task count plus one, refreshes the current and previous buttons, and then
 * glides the camera there. InitTaskMap instead sets the level and has the loader build the
 * buttons, which must exist before any refresh can find them by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IxsaLin;
using Beltera;
using UnityEngine.UI;

public class TaskMapManager : MonoBehaviour {

    public Transform MapItemParentTrans;

    public TaskDataLoader DataLoader;

    public TaskPopMenu PopMenu;

    int _curLevel;

    static TaskMapManager _instance;

    public static TaskMapManager Instance {
        get {
            return _instance;
        }
    }

    public void InitTaskMap(int level) {
        _curLevel = level;
        DataLoader.Load();
    }

    public int CurLevel {
        get {
            return _curLevel;
        }
        set {
            // Only a step of exactly one is accepted and any other value is ignored, so this
            // setter can't jump or go back.
            if (_curLevel + 1 == value) {
                _curLevel = value;
                //更新当前关卡和上一关关卡
                UpdateTMByLevel(_curLevel - 1);
                UpdateTMByLevel(_curLevel);
            }
        }
    }

    private void Awake() {
        _instance = this;
    }

    void Update() { }

    ///隐藏节点
    public void Hide() {
        gameObject.SetActive(false);
    }

    private void Start() {
        Show();
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show() {
        gameObject.SetActive(true);
        _curLevel = Singleton<GameManger>.Instance.ThePlayer.task + 1;
        UpdateTMByLevel(CurLevel);
        UpdateTMByLevel(CurLevel - 1);
        TaskCameraMovement.mcamera.MoveToStartPos();
    }

    IEnumerator UpdateTM(int level)
    {
        yield return new WaitForSeconds(0.25f);
        UpdateTMByLevel(level);
        yield return null;
    }

    public void UpdateTMByLevel(int level) {
        // Level 0 has no button; it comes up when the level before level 1 is refreshed.
        if (level == 0) {
            return;
        }
        Transform curMapItemTrans = MapItemParentTrans.Find(level.ToString());
        if (curMapItemTrans == null) {
            Debug.Log("Error !!!");
            return;
        }
        TaskMapItem taskMapItem = curMapItemTrans.GetComponent<TaskMapItem>();
        if (taskMapItem == null) {
            Debug.Log("Error !!!");
            return;
        }
        taskMapItem.UpdateTMI();
    }




}
