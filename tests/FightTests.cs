/*
 * Plays fights on the fight screen through Game.Run, then checks the screen text it returns, the
 * account on Game.Player and the map state on GameManger. Begin starts with English strings and
 * dismisses the login box, so every test begins on the free main screen. Count tallies how often a
 * label appears, either in the final screen only or in everything a run printed; this is how pets,
 * attacks and deaths are counted. The player fight hooks UserFightRecive to learn the outcome,
 * because which side wins is not fixed and every later check branches on it.
 */
using System.Linq;
using Beltera;
using UnityEngine;
using Xunit;

/// <summary>
/// The fight screen: player and map-NPC fights, surrender, results.
/// </summary>
public class FightTests {
    const string F = "Canvas/FightUI/", P = F + "MainPanel/", R = F + "ResultPanel/", E = P + "EnemyPetsLayout/PetICell(Clone)/",
        B = "Canvas/MessageBox/";

    static void Begin() {
        PlayerPrefs.DeleteKey("Language");
        Game.Start();
        // Clicking OK closes the login reward box. The two-second wait lets the main screen settle
        // before a fight starts.
        Game.Run("click " + B + "OkBtn", "wait 2");
    }

    /// <summary>Lines with part, in the last screen only if last.</summary>
    static int Count(string s, string part, bool last = true) =>
        s.Substring(last ? s.LastIndexOf("-- screen") : 0).Split('\n').Count(l => l.Contains(part));

    [Fact]
    public void PlayerFightPlaysTheTurnsAndShowsTheResult() {
        Begin();
        Assert.Contains(F + "Countdown/CountLabel: 3", Game.Run("click Canvas/MainUI/FightBtn"));
        string s = Game.Run("wait 4");
        // The last map NPC is the opponent that the main FightBtn brings up, as the name, level
        // and cups checks below show.
        Npc npc = GameManger.Instance.MapNpcs.Values.Last();
        Assert.Contains(P + "PlayerName: player", s);
        Assert.Contains(P + "PlayerLevelLabel: LV  1", s);
        Assert.Contains(P + "Playercups: 40", s);
        Assert.Equal(3, Count(s, P + "PlayerPetsLayout/PetICell(Clone)/NameLabel"));
        Assert.Contains(P + "EnemyName: " + npc.name, s);
        Assert.Contains(P + "EnemyLevelLabel: LV  " + npc.level, s);
        Assert.Contains(P + "Enemycups: " + npc.cups, s);
        Assert.Equal(npc.monsters.Count, Count(s, E + "NameLabel"));

        IxsaLin.FightResult result = null;
        GameManger.Instance.UserFightRecive += r => result = r;
        s = Game.Run("click " + P + "FightBtn", "wait 12");
        // The player starts with 40 cups, so cups is the fight's gain or loss.
        int cups = Game.Player.cups - 40;
        bool win = result.isWin;
        Assert.Equal(win, cups > 0);
        // One attack a turn, and each turn's loser dies: all of the losing side's pets, none of the winner's.
        Assert.Equal(result.turns.Count, Count(s, "PlayerPetsLayout/PetICell(Clone)/PetAnimator: Attack", false));
        Assert.Contains("sound: Audio/punch", s);
        Assert.Contains("sound: Audio/damage", s);
        Assert.Contains("sound: Audio/" + (win ? "fightSuc" : "fightFail"), s);
        // The losing side loses every pet: all of the NPC's monsters on a win, or the player's
        // three on a loss.
        Assert.Equal(win ? npc.monsters.Count : 3, Count(s, (win ? "Enemy" : "Player") + "PetsLayout/PetICell(Clone)/PetAnimator: Die", false));
        Assert.Equal(result.turns.Count, Count(s, "PetsLayout/PetICell(Clone)/PetAnimator: Die", false));
        Assert.Contains(win ? "ResultTitle: Congratulations!\n" + R + "ResultInfo: You win!" : "ResultTitle: Sorry!\n" + R + "ResultInfo: You lose!", s);
        Assert.Contains("GoldCupsRewardsLabel: " + (win ? "+" : "") + cups, s);
        Assert.Matches("ExpRewardsLabel: \\+[1-9]", s);
        Assert.Contains("ExpBookRewardsLabel: +" + (win ? 1 : 0), s);
        // The result panel's player model is put on the UI layer.
        Assert.Equal(LayerMask.NameToLayer("UI"), GameObject.Find(R + "PlayerModelParentTrans/Role0(Clone)").layer);
        // A second tap sends nothing (the server would refuse a second fight with one opponent).
        Assert.DoesNotContain("unknown npc", Game.Run("click " + P + "FightBtn", "wait 1"));

        s = Game.Run("click " + R + "QuitBtn");
        Assert.DoesNotContain(F, s);
        // After quitting, the main screen shows the new cup total, 40 plus the change.
        Assert.Contains("Canvas/MainUI/CupsLabel: " + (40 + cups), s);
    }

    [Fact]
    public void EveryOtherFightShowsAnInterstitial() {
        Begin();
        string ads = "";
        for (int i = 1; i <= 3; i++) {
            Game.Run("click Npc" + i, "click " + P + "SurrenderBtn");
            // Each fight is surrendered and confirmed. The number of ad lines in that run is
            // appended, so "101" means an interstitial after the first and third fights only.
            ads += Count(Game.Run("click " + B + "OkBtn", "wait 2"), "ad: ", false);
        }
        Assert.Equal("101", ads);
    }

    [Fact]
    public void SurrenderAsksThenFleesButNotWhileTurnsPlay() {
        Begin();
        Game.Run("click Canvas/MainUI/FightBtn", "wait 4");
        string s = Game.Run("click " + P + "SurrenderBtn");
        Assert.Contains(B + "Title: Warning", s);
        Assert.Contains(B + "CancelBtn/Text: No!", s);
        s = Game.Run("click " + B + "CancelBtn", "wait 1");
        Assert.DoesNotContain(B, s);
        Assert.Contains(P + "EnemyName: ", s);
        Game.Run("click " + P + "SurrenderBtn");
        Assert.DoesNotContain(F, Game.Run("click " + B + "OkBtn"));
        // Surrendering costs 3 cups: 40 becomes 37.
        Assert.Contains("Canvas/MainUI/CupsLabel: 37", Game.Run("wait 1"));

        Game.Run("click Npc1", "click " + P + "FightBtn", "wait 1");
        // Once FightBtn has started the turns, SurrenderBtn opens no warning box.
        Assert.DoesNotContain(B, Game.Run("click " + P + "SurrenderBtn"));
    }

    [Fact]
    public void MapNpcClickFightsItAtOnceAndRemovesItAfter() {
        Begin();
        Npc npc = GameManger.Instance.MapNpcs[1];
        string s = Game.Run("click Npc1");
        Assert.DoesNotContain("Countdown", s);
        Assert.Contains(P + "EnemyName: " + npc.name, s);
        Assert.Equal(npc.monsters.Count, Count(s, E + "NameLabel"));
        // The enemy layout always has three cells, while only as many names show as the NPC has
        // monsters.
        Assert.Equal(3, GameObject.Find(P + "EnemyPetsLayout").transform.childCount);
        // Clicking another NPC during a fight starts nothing.
        Assert.DoesNotContain("Trainer2", Game.Run("click Npc2"));
        Assert.Contains(R + "ResultTitle: ", Game.Run("click " + P + "FightBtn", "wait 12"));
        Game.Run("click " + R + "QuitBtn");
        Assert.Null(GameObject.Find("Npc1"));
        // A fought NPC is removed from both the scene and MapNpcs.
        Assert.False(GameManger.Instance.MapNpcs.ContainsKey(1));
    }

    [Fact]
    public void ExplainShowsTheTipsAndOkHidesThem() {
        Begin();
        Game.Run("click Npc1");
        Assert.Contains(F + "Tips/TaskTips: ", Game.Run("click " + P + "ExplainBtn"));
        Assert.DoesNotContain(F + "Tips/", Game.Run("click " + F + "Tips/TipOk"));
    }
}
