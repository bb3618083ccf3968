using UnityEngine;
using UnityEngine.UI;
using Beltera;

/// <summary>
/// A level button on the task map; a click on the current level opens the pop menu.
/// </summary>
public class TaskMapItem : MonoBehaviour {

    public Text LevelLabel;
    public GameObject ClearedMark;
    public GameObject CurrentMark;
    public GameObject MilestoneMark;

    int level;
    bool isCurrent;

    public void SetData(int level, bool cleared, bool current, bool milestone) {
        this.level = level;
        LevelLabel.text = level.ToString();
        MilestoneMark.SetActive(milestone);
        SetState(cleared, current);
    }

    /// <summary>
    /// Reads the state again from the player's task count.
    /// </summary>
    public void UpdateTMI() {
        int task = GameManger.Instance.ThePlayer.task;
        SetState(level <= task, level == task + 1);
    }

    void SetState(bool cleared, bool current) {
        isCurrent = current;
        ClearedMark.SetActive(cleared);
        CurrentMark.SetActive(current);
    }

    void OnMouseUp() {
        if (!isCurrent) {
            return;
        }
        TaskMapManager.Instance.PopMenu.Show(level);
    }
}
