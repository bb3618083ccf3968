using UnityEngine;
using UnityEngine.UI;
using IxsaLin;
using Beltera;

/// <summary>
/// Shows a task level and its prize; the fight button starts the task fight.
/// </summary>
public class TaskPopMenu : MonoBehaviour {

    public Text LevelLabel, GoldLabel, BallsLabel, CandyLabel;
    public Button FightBtn;

    int level;

    void Awake() {
        FightBtn.onClick.AddListener(Fight);
        gameObject.SetActive(false);
    }

    public void Show(int level) {
        this.level = level;
        TaskPrize prize = GameManger.Instance.TaskPrizes[level];
        LevelLabel.text = "Level " + level;
        GoldLabel.text = "+" + prize.gold;
        BallsLabel.text = "+" + prize.balls;
        CandyLabel.text = "+" + prize.candy;
        gameObject.SetActive(true);
    }

    void Fight() {
        gameObject.SetActive(false);
        TaskMapManager.Instance.Hide();
        NetManager.Instance.RequestTaskFight(level);
        // Two params open the fight screen in task mode.
        UIManager.Instance.OpenUI(EnumUIType.FightUI, level, true);
    }
}
