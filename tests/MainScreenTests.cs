/*
 * Exercises the main screen's buttons after a fresh Game.Start in English and checks the screen
 * text, object positions and account fields. Shown treats a missing object the same as a hidden
 * one. Several tests change Game.Player or GameManger fields before clicking, to reach the refusal
 * paths: no team, no bait, no boots. Timed features are driven with "wait" steps, so the given
 * second counts are what the checks rely on.
 */
using System.Text.RegularExpressions;
using Beltera;
using UnityEngine;
using Xunit;

/// <summary>
/// The main screen's buttons, boots and joystick, lure, gift box, ranking and ads.
/// </summary>
public class MainScreenTests {
    const string Main = "Canvas/MainUI/";

    static string Start() {
        PlayerPrefs.DeleteKey("Language");
        return Game.Start();
    }

    /// <summary>
    /// The null-conditional with == true makes a missing object count as not shown.
    /// </summary>
    static bool Shown(string path) => GameObject.Find(path)?.activeInHierarchy == true;

    [Fact]
    public void FightTaskAndArenaNeedATeam() {
        Start();
        Game.Player.mon1 = Game.Player.mon2 = Game.Player.mon3 = -1;
        Assert.Contains("Content: You must have at least one beltera to fight", Game.Run("click " + Main + "FightBtn"));
        // The trailing newline keeps this from matching the longer "to fight" message.
        Assert.Contains("Content: You must have at least one beltera\n", Game.Run("click " + Main + "TaskBtn"));
        // Without monsters 1 to 3 there are fewer than three, so the arena refuses to open.
        GameManger.Instance.UserMonsters.Remove(1);
        GameManger.Instance.UserMonsters.Remove(2);
        GameManger.Instance.UserMonsters.Remove(3);
        string screen = Game.Run("click " + Main + "ArenaBtn", "wait 1");
        Assert.Contains("Content: You must have at least 3 monsters to fight", screen);
        Assert.DoesNotContain("ArenaUI", screen);
        Game.Player.mon3 = 4;
        screen = Game.Run("click " + Main + "FightBtn", "wait 1", "click " + Main + "FightBtn", "wait 3");
        // Two FightBtn taps a second apart still give one fight screen, counted in the output
        // after the last "--".
        Assert.Single(Regex.Matches(screen.Substring(screen.LastIndexOf("--")), "MainPanel/PlayerName: player"));
    }

    [Fact]
    public void LureAppearsNearTheAvatarAndUsesABait() {
        Start();
        string screen = Game.Run("click " + Main + "BlureBtn", "wait 1");
        Assert.Contains("Canvas/LabelWarning: A beltera will be here soon", screen);
        // One bait is used, and the count drops from 3 to 2.
        Assert.Contains(Main + "BlureBtn/Text: 2", screen);
        Vector3 away = GameObject.Find("LureMapObj(Clone)").transform.position - GameObject.Find("Avatar").transform.position;
        // The lure lands 10 to 20 units from the avatar, measured in the ground plane (x and z
        // only).
        Assert.InRange(System.Math.Sqrt(away.x * away.x + away.z * away.z), 9.99, 19.01);
        Assert.DoesNotContain("LabelWarning", Game.Run("wait 2"));
        Game.Run("wait 27");
        // About 30 seconds after it appeared, the lure is gone.
        Assert.Null(GameObject.Find("LureMapObj(Clone)"));
        Game.Player.bait = 0;
        Game.Run("click " + Main + "BlureBtn");
        // With no bait left, the button opens the shop.
        Assert.True(Shown("Canvas/ShopUI"));
    }

    [Fact]
    public void BootsLetTheJoystickMoveTheAvatarForThreeMinutes() {
        Start();
        Transform avatar = GameObject.Find("Avatar").transform;
        Vector3 start = avatar.position;
        Assert.Contains("BootBtn/Label: 02:59", Game.Run("click " + Main + "BootBtn"));
        Assert.True(Shown(Main + "JoyStick/Handle"));
        // Dragging the handle 30 down for one second moves the avatar more than 5 units along -z
        // without changing x.
        Game.Run("drag " + Main + "JoyStick/Handle 0 -30 1");
        Assert.True(avatar.position.z < start.z - 5 && avatar.position.x == start.x);
        // With the 02:59 shown just after the click, 179 more seconds reach the three-minute end.
        string screen = Game.Run("wait 179");
        Assert.Contains("BootBtn/Label: 00:00", screen);
        Assert.Contains("BootBtn: off", screen);
        Assert.Contains("BootBtn/Label: 1\n", screen);
        Assert.False(Shown(Main + "JoyStick/Handle"));
        // When the boots run out, the avatar goes back to where it started and leaves the Walking
        // state.
        Assert.Equal(start, avatar.position);
        Assert.NotEqual(GameState.Walking, GameManger.Instance.State);
        // The server knows the boot is used: its next answer keeps the count.
        Game.Run("click " + Main + "BlureBtn", "wait 1");
        // The lure's server answer still shows one boot, so the used boot is not given back.
        Assert.Equal("1", Game.Text(Main + "BootBtn/Label"));
        Game.Player.shoes = 0;
        Assert.Contains("BootBtn: off", Game.Run("click " + Main + "BootBtn"));
        Assert.True(Shown("Canvas/ShopUI"));
    }

    [Fact]
    public void ButtonsOpenTheirScreensAndTheRanking() {
        Start();
        Game.Run("click " + Main + "BallBtn", "click " + Main + "OpenGoldUIBtn", "click " + Main + "CharacterBtn");
        Assert.True(Shown("Canvas/BallUI") && Shown("Canvas/BuyGoldUI") && Shown("Canvas/CharacterUI"));
        string screen = Game.Run("click " + Main + "CupBtn");
        const string Rows = "Canvas/RankingListUI/ScrollView/Content/";
        // Only single-digit row indexes are matched, and five rows are listed.
        Assert.Equal(5, Regex.Matches(screen, Rows + @"\d/TopNumber").Count);
        Assert.Contains(Rows + "3/PlayerName: Cato\n" + Rows + "3/PlayerLevel: LV 16\n" + Rows + "3/MonsLevel_0: LV 16\n"
            + Rows + "3/MonsLevel_1: LV 15\n" + Rows + "3/MonsLevel_2: \n" + Rows + "3/CupsVal: 340", screen);
        RankingPlayerData third = Game.Find<RankingPlayerData>(Rows + "3");
        // Row 3's player has two pets, so the third pet slot is hidden.
        Assert.True(third.RankingFlag.gameObject.activeSelf && third.Pets[1].gameObject.activeSelf && !third.Pets[2].gameObject.activeSelf);
        Assert.False(Game.Find<RankingPlayerData>(Rows + "4").RankingFlag.gameObject.activeSelf);
        // The player's own rank, 6, shows in the separate PlayerData row.
        Assert.Contains("PlayerData/TopNumber: 6\nCanvas/RankingListUI/PlayerData/PlayerName: player", screen);
        Assert.DoesNotContain("RankingListUI", Game.Run("click Canvas/RankingListUI/CloseBtn", "wait 1"));
    }

    [Fact]
    public void AdsRewardTheAccount() {
        Start();
        string screen = Game.Run("click " + Main + "AdsPlayBtn", "wait 2");
        Assert.Contains("ad: unity rewardedVideo", screen);
        // The rewarded video raises gold from 300 to 350.
        Assert.Contains("GoldLabel: 350", screen);
        AdManager.Instance.ShowAd(AdRwardType.BoxDrop, 3);
        Assert.Contains("GoldLabel: 390", Game.Run("wait 2"));
        var printed = new System.IO.StringWriter();
        var console = System.Console.Out;
        // Console output is captured to count the interstitial lines, then the original writer is
        // restored before the asserts.
        System.Console.SetOut(printed);
        AdManager.Instance.ShowAdmobCatch();
        AdManager.Instance.ShowAdmobCatch();
        AdManager.Instance.ShowAdmob();
        System.Console.SetOut(console);
        Assert.Equal(2, Regex.Matches(printed.ToString(), "ad: interstitial").Count);
        Assert.Equal(0, GameManger.Instance.CatchCount);
    }

    [Fact]
    public void GiftBoxCountsDownPulsesAndGives() {
        Start();
        Transform button = GameObject.Find(Main + "GetRewardBtn").transform;
        // The gift countdown starts under twenty seconds, so 18 seconds later it reads zero.
        Assert.Contains("GetRewardBtn/Text: 00:00:00", Game.Run("wait 18"));
        Game.Run("wait 1");
        // Once ready, the button pulses, so its scale drops below 1.
        Assert.True(button.localScale.x < 1);
        string screen = Game.Run("click " + Main + "GetRewardBtn", "wait 1");
        Assert.Matches(@"GiftUI/BallsLabel: \+\d", screen);
        Assert.Matches(@"GiftUI/CandyLabel: \+\d", screen);
        Assert.Matches(@"GiftUI/BootOrLureLabel: \+\d", screen);
        Assert.Contains("GetRewardBtn/Text: 01:00:00", screen);
        Vector3 scale = button.localScale;
        Assert.DoesNotContain("GiftUI", Game.Run("click Canvas/GiftUI/GetBtn", "wait 1"));
        // After the gift is taken, the button's scale no longer changes.
        Assert.Equal(scale, button.localScale);
    }

    [Fact]
    public void NewAccountGetsRenameAndLoginReward() {
        string screen = Start();
        Assert.NotNull(GameObject.Find(Main + "ChangeName(Clone)"));
        Assert.Contains("MessageBox/Title: Login Reward", screen);
        Assert.Contains("MessageBox/Content: Gold: 100", screen);
        Assert.Contains("ad: interstitial", Game.Run("click Canvas/MessageBox/OkBtn"));
    }
}
