/*
 * Tests the task map: the 45 level items under DataLoader, the camera that glides to the current
 * level and follows drags, the pop menu that starts a task fight, and the Quit button. Begin
 * dismisses the login box and can set Game.Player.task before the map opens, so the map shows that
 * many levels as cleared. CameraY and Slide read and move the map; the camera's y is always the
 * container's y over -100.
 */
using Beltera;
using UnityEngine;
using Xunit;

/// <summary>
/// The task map: levels, camera, pop menu, task fights, quit, the map slides.
/// </summary>
public class TaskMapTests {
    const string M = "TaskMap/", D = M + "DataLoader/", R = "Canvas/FightUI/ResultPanel/TaskRewardsGo/";

    static void Begin(int task = 0) {
        PlayerPrefs.DeleteKey("Language");
        Game.Start();
        Game.Run("click Canvas/MessageBox/OkBtn", "wait 2");
        // Task is set before TaskBtn is clicked so the map is built with that progress.
        if (task > 0) {
            Game.Player.task = task; // as after that many wins
        }
        Game.Run("click Canvas/MainUI/TaskBtn");
    }

    static bool On(string path) => GameObject.Find(path).activeSelf;

    static float CameraY => GameObject.Find(M + "TaskCamera").transform.position.y;

    static string Slide(float dy) => Game.Run($"drag {M}TaskCamera/canvasGroup 0 {dy} 1");

    [Fact]
    public void TaskButtonOpensTheMapWithTheLevels() {
        Begin();
        Game.Run("wait 2");
        Assert.Equal(45, GameObject.Find(M + "DataLoader").transform.GetComponentsInChildren<TaskMapItem>().Length);
        Assert.Equal("45", Game.Text(D + "45/LevelLabel"));
        // Level 1 sits at y -8 and level 16 at y 11, which is how the levels climb the map.
        Assert.Equal(-8f, GameObject.Find(D + "1").transform.localPosition.y, 3);
        Assert.Equal(11f, GameObject.Find(D + "16").transform.localPosition.y, 3);
        Assert.True(On(D + "1/CurrentMark"));
        Assert.False(On(D + "1/ClearedMark") || On(D + "2/CurrentMark") || On(D + "4/MilestoneMark"));
        // Milestone marks show on level 5 but not on level 4.
        Assert.True(On(D + "5/MilestoneMark"));
        Assert.Equal(0f, CameraY);
    }

    [Fact]
    public void CameraGlidesToTheLevel() {
        Begin(19);
        Assert.True(On(D + "19/ClearedMark") && On(D + "20/CurrentMark"));
        Game.Run("wait 2");
        // With 19 levels cleared, the camera glides to y 18 within two seconds.
        Assert.Equal(18f, CameraY, 0);
        Assert.Contains(M + "PopMenu/LevelLabel: Level 20", Game.Run("click " + D + "20"));
    }

    [Fact]
    public void QuitNearTheGlidesEndLeavesTheMapSliding() {
        Begin(19);
        Game.Run("wait 1.5", "click " + M + "Quit", "click Canvas/MainUI/TaskBtn", "wait 2");
        float y = CameraY;
        Slide(-500);
        // Quitting before the glide ends and reopening still leaves the map draggable: a -500
        // slide raises the camera by 5.
        Assert.Equal(y + 5, CameraY, 3);
    }

    [Fact]
    public void ADragSlidesTheMapWithinItsBoundsAndTheCameraFollows() {
        Begin();
        Transform container = GameObject.Find(M + "TaskCamera/container").transform;
        // Slides add up and the container y is clamped to between -4068 and 0. -500 gives -500
        // (camera 5); a further -9000 stops at -4068 (camera 40.68); +9900 returns to 0.
        foreach ((float dy, float y) in new[] { (-500f, -500f), (-9000f, -4068f), (9900f, 0f) }) {
            Slide(dy);
            Assert.Equal(y, container.localPosition.y, 3);
            Assert.Equal(-y / 100, CameraY, 3);
        }
    }

    [Fact]
    public void PopMenuShowsThePrizeAndStartsTheTaskFight() {
        Begin();
        // Level 2 is not reached yet, so clicking it opens no pop menu.
        Assert.DoesNotContain(M + "PopMenu", Game.Run("wait 2", "click " + D + "2"));
        string s = Game.Run("click " + D + "1");
        Assert.Contains("PopMenu/LevelLabel: Level 1\nTaskMap/PopMenu/GoldLabel: +50\nTaskMap/PopMenu/BallsLabel: +1\nTaskMap/PopMenu/CandyLabel: +1", s);
        Assert.Contains("Canvas/FightUI/Countdown/CountLabel: 3", Game.Run("click " + M + "PopMenu/FightBtn"));
        // Starting the fight removes the task map from the scene.
        Assert.Null(GameObject.Find("TaskMap"));
        s = Game.Run("wait 4");
        Assert.Contains("Canvas/FightUI/MainPanel/EnemyName: Level 1", s);
        Assert.Equal(3, GameManger.Instance.TaskMonsters.Count);
        foreach (Monster mon in GameManger.Instance.TaskMonsters) {
            Assert.Contains("EnemyPetsLayout/PetICell(Clone)/NameLabel: " + mon.name, s);
        }
    }

    [Fact]
    public void TaskFightPaysThePrizeAndTheMapMovesOnAfterAWin() {
        Begin();
        int level = 1;
        // Consecutive levels are fought until one is lost; a win is when task has advanced to that
        // level. The loop adds one after the losing fight as well.
        for (bool win = true; win; level++) {
            Game.Run("wait 2", "click " + D + level, "click " + M + "PopMenu/FightBtn", "wait 4");
            string s = Game.Run("click Canvas/FightUI/MainPanel/FightBtn", "wait 12");
            win = Game.Player.task == level;
            TaskPrize prize = GameManger.Instance.TaskPrizes[level];
            Assert.Equal(win, On(R + "TaskWin"));
            Assert.Equal(!win, On(R + "TaskLose"));
            if (win) {
                Assert.Contains(R + "TaskWin/TaskCoin: +" + prize.gold, s);
                Assert.Contains(R + "TaskWin/TaskBall: +" + prize.balls, s);
                Assert.Contains(R + "TaskWin/TaskCandy: +" + prize.candy, s);
            }
            Game.Run("click Canvas/FightUI/ResultPanel/QuitBtn");
            Assert.Equal(win, On(D + level + "/ClearedMark"));
            Assert.Equal(!win, On(D + level + "/CurrentMark"));
            Assert.Equal(win, On(D + (level + 1) + "/CurrentMark"));
        }
        // A first-fight loss would leave level at 2, so at least 3 means one or more wins came
        // before the loss.
        Assert.InRange(level, 3, 45); // at least one win, then a loss
    }

    [Fact]
    public void QuitShrinksHidesTheMapAndTheTaskButtonShowsItAgain() {
        Begin();
        GameObject map = GameObject.Find("TaskMap");
        float pressed = 0;
        // The Quit button's scale is sampled half a second into a one-second press.
        Host.Later(0.5f, () => pressed = GameObject.Find(M + "Quit").transform.localScale.x);
        string s = Game.Run("drag " + M + "Quit 0 0 1");
        Assert.Equal(0.85f, pressed);
        Assert.Contains("sound: Audio/buttonClick", s);
        Assert.DoesNotContain(M, s);
        Assert.Equal(1f, map.transform.Find("Quit").localScale.x);
        Assert.Contains(D + "45/LevelLabel: 45", Game.Run("click Canvas/MainUI/TaskBtn"));
        // Reopening the map reuses the same map object rather than building a new one.
        Assert.Same(map, GameObject.Find("TaskMap"));
    }
}
