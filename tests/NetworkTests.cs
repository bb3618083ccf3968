using System.Text.RegularExpressions;
using Beltera;
using Xunit;

/// <summary>
/// Issue 5: the log-in, the network error, and the server's rules as the game meets them (the store's refusal
/// is in ArenaTests).
/// </summary>
public class NetworkTests {
    const string Fight = "Canvas/FightUI/MainPanel/";

    static int Count(string output, string pattern) => Regex.Matches(output, pattern).Count;

    static string Last(string output) => output.Substring(output.LastIndexOf("-- screen"));

    static void Start() {
        UnityEngine.PlayerPrefs.DeleteKey("Language");
        Game.Start();
    }

    [Fact]
    public void NetworkErrorOffersRetryThatLogsIn() {
        UnityEngine.PlayerPrefs.DeleteKey("Language");
        try {
            string screen = Game.Start(reachable: false) + Game.Run("wait 2");
            Assert.Contains("MessageBox/Title: Error\nCanvas/MessageBox/Content: Network error.", screen);
            Assert.Contains("MessageBox/OkBtn/Text: Retry", screen);
            Assert.DoesNotContain("CancelBtn", screen);
            Assert.Contains("ProgressText: 100%", screen);
            Assert.DoesNotContain("MainUI", screen);
            GameServer.Unreachable = false;
            Assert.Contains("MainUI/CupsLabel: 40", Game.Run("click Canvas/MessageBox/OkBtn", "wait 1"));
        } finally {
            GameServer.Unreachable = false;
        }
    }

    [Fact]
    public void FightsEndWithOnlyTheWinnersSideLeft() {
        Start();
        IxsaLin.FightResult result = null;
        GameManger.Instance.UserFightRecive += r => result = r;
        bool won = false, lost = false;
        for (int i = 0; i < 6; i++) {
            string start = Last(i == 0 ? Game.Run("click Npc1") : Game.Run("click Canvas/MainUI/FightBtn", "wait 4"));
            int cups = Game.Player.cups;
            string fight = Game.Run("click " + Fight + "FightBtn", "wait 12"), end = Last(fight);
            int mineLeft = Count(end, "PlayerPetsLayout/.*/NameLabel"), theirsLeft = Count(end, "EnemyPetsLayout/.*/NameLabel");
            Assert.DoesNotContain("error", fight);
            Assert.Equal(Count(fight, "PlayerPetsLayout/.*: Attack"), result.turns.Count);
            Assert.Equal(result.turns.Count, 3 - mineLeft + Count(start, "EnemyPetsLayout/.*/NameLabel") - theirsLeft);
            Assert.Contains("ResultInfo: " + (result.isWin ? "You win!" : "You lose!"), end);
            Assert.True(result.isWin ? mineLeft > 0 && theirsLeft == 0 : mineLeft == 0 && theirsLeft > 0);
            Assert.Equal(result.isWin, Game.Player.cups > cups);
            won |= result.isWin;
            lost |= !result.isWin;
            Game.Run("click Canvas/FightUI/ResultPanel/QuitBtn", "wait 1");
        }
        Assert.True(won && lost);
    }

    [Fact]
    public void GiftIsRefusedUntilItIsDue() {
        Start();
        Game.Run("wait 20");
        int shoesAndBait = Game.Player.shoes + Game.Player.bait;
        string screen = Game.Run("click Canvas/MainUI/GetRewardBtn", "click Canvas/MainUI/GetRewardBtn", "wait 1");
        Assert.Contains("gift box not due", screen);
        Assert.Equal(1, Count(Last(screen), "GiftUI/BootOrLureLabel"));
        int got = int.Parse(Game.Text("Canvas/GiftUI/BootOrLureLabel"));
        Assert.Equal(shoesAndBait + got, Game.Player.shoes + Game.Player.bait);
    }
}
