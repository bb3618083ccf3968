/*
 * Drives the arena screen through Game.Run command scripts and checks the screen text that comes
 * back, the live objects and the account. Open clears the saved language so the labels come up in
 * English, starts the game and enters the arena. Click and On address objects under the arena root
 * A. FillTeams has to run before Fight, because it fills all nine team slots from the bag and
 * moves on to the fight panel, where a team is picked. Star counts are set on Game.ServerPlayer
 * and the arena is reopened to read them, while fight results are read back from Game.Player.
 */
using System.Linq;
using Beltera;
using IxsaLin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The arena: teams, ladder fights, legend rank, prizes store, rewards.
/// </summary>
public class ArenaTests {
    /// <summary>
    /// Every arena path is built from A. Bag is the content of the pet-choosing scroll view, whose
    /// children are the numbered bag cells.
    /// </summary>
    const string A = "Canvas/ArenaUI/", Bag = A + "MainPanel/ChoosePetPanel/BagScrollView/Content/";

    /// <summary>
    /// Deleting the Language key makes the start use English, which is the language every asserted
    /// label here is written in.
    /// </summary>
    static string Open() {
        PlayerPrefs.DeleteKey("Language");
        Game.Start();
        return Game.Run("click Canvas/MainUI/ArenaBtn", "wait 1");
    }

    static string Click(string path) => Game.Run("click " + A + path);

    static bool On(string path) => GameObject.Find(A + path).activeSelf;

    /// <summary>
    /// Slot i goes to team i/3+1, position i%3, and takes bag cell (i/3+1+i%3)%5. So team 1 gets
    /// cells 1,2,3, team 2 gets cells 2,3,4 and team 3 gets cells 3,4,0. No pet repeats within a
    /// team, but pets do repeat across teams. For example, i=8 clicks Team3_2 and then cell
    /// (3+1+2)%5 = 1.
    /// </summary>
    static void FillTeams() {
        for (int i = 0; i < 9; i++) {
            Game.Run($"click {A}MainPanel/Team{i / 3 + 1}_{i % 3}", $"click {Bag}{(i / 3 + 1 + i % 3) % 5}");
        }
        Game.Run($"click {A}MainPanel/EnterFightBtn", "wait 1");
    }

    /// <summary>
    /// The team's collider is clicked before the request so the request goes out with that team.
    /// The waits of 5 and 6 seconds cover the answer and the turns before the screen text is
    /// returned.
    /// </summary>
    static string Fight(int team) => Game.Run($"click {A}FightPanel/Team{team}Collider", $"click {A}FightPanel/RequestFightBtn",
        "wait 5", "click Canvas/FightUI/MainPanel/FightBtn", "wait 6");

    [Fact]
    public void ArenaOpensWithTitleRestTimeLevelAndMedals() {
        string s = Open();
        Assert.Contains(A + "TitleLabel: Ladder Tournament", s);
        Assert.Contains(A + "RestTimeLabel: Rest Time: <color=#4BFFFFFF>0d 23h 59m", s);
        Assert.Contains(A + "NormalLevelGo/NormalLabel: 1", s);
        // The rest-time label counts down by the minute, so 60 seconds later it reads one minute
        // less.
        Assert.Contains("0d 23h 58m", Game.Run("wait 60"));
        s = Click("SpecialShopBtn");
        // These starting medal balances, 150 silver and 20 gold, are what the store and reward
        // tests calculate from.
        Assert.Contains("arenaShopSilver: 150", s);
        Assert.Contains("arenaShopGold: 20", s);
    }

    [Fact]
    public void StarsMakeLevelsOfEightAndLegendPastEighty() {
        Open();
        // The cases pin the level steps: 16 stars is still level 2, 17 stars is level 3, and 81
        // stars is past 80, so the legend view shows the raw star count.
        foreach ((int stars, string line) in new[] { (16, "NormalLabel: 2"), (17, "NormalLabel: 3"), (81, "StarsLabel: 81") }) {
            Game.ServerPlayer.arenaStars = stars;
            // The arena is closed and reopened so that it reads the star count just set on the
            // server player.
            string s = Game.Run($"click {A}CloseBtn", "click Canvas/MainUI/ArenaBtn", "wait 1");
            Assert.Contains(line, s);
            // The legend rank is 5 at 81 stars because the four champions hold 96, 92, 88 and 84
            // stars, all above 81.
            Assert.Equal(stars > 80, s.Contains(A + "LegendLevelGo/LegendBannerRankLabel: 5"));
            Assert.Equal(stars <= 80, On("NormalLevelGo"));
        }
    }

    [Fact]
    public void LegendIsRankedByItsStarsAmongTheLegendPlayers() {
        Open();
        // At 90 stars the player is a legend. After one fight the count stays between 92 and 88 as
        // long as the fight moves it by at most one, so the rank is 3.
        Game.ServerPlayer.arenaStars = 90;
        FillTeams();
        Fight(1);
        Game.Run("click Canvas/FightUI/ResultPanel/QuitBtn", "wait 2", $"click {A}CloseBtn", "click Canvas/MainUI/ArenaBtn", "wait 1");
        Assert.Equal("3", Game.Text(A + "LegendLevelGo/LegendBannerRankLabel"));
        Game.Run($"click {A}WeekRankingListBtn");
        string list = A + "RankListpanel/ArenaRankScrollController/Content/";
        // List row 2 holds rank 3. The player's stars are read from Game.Player because the
        // fight's outcome is not fixed.
        Assert.Equal($"3. player  {Game.Player.arenaStars} stars", Game.Text(list + "2/Text"));
        Assert.Equal("4. Champion3  88 stars", Game.Text(list + "3/Text"));
        Assert.Equal("5. Champion4  84 stars", Game.Text(list + "4/Text"));
    }

    [Fact]
    public void TeamsAreFilledFromTheBagAndSent() {
        Open();
        // With every slot empty the arena refuses to enter the fight. Once the chooser is open,
        // clicking a second slot is refused until a pet is picked.
        Assert.Contains("Fill All Your Batlle Team First!", Click("MainPanel/EnterFightBtn"));
        Assert.Contains("ChoosePetAnimator: Enter", Click("MainPanel/Team1_0"));
        Assert.Contains("The Oprations is Invalid", Click("MainPanel/Team1_1"));
        string s = Game.Run($"click {Bag}1");
        Assert.Contains("ChoosePetAnimator: Exit", s);
        Assert.Contains("Pebblor LV 4 (in team)", s);
        Assert.Equal("Pets/2", Game.Find<Button>(A + "MainPanel/Team1_0").image.sprite.name);
        Click("MainPanel/Team2_0");
        // Opening the chooser for Team2_0 shows bag cell 1 without the in-team tag, so the tag
        // follows the team being filled.
        Assert.Equal("Pebblor LV 4", Game.Text(Bag + "1/Text"));
        FillTeams();
        int[] keys = GameManger.Instance.UserMonsters.Keys.ToArray();
        // Bag cell n holds the nth key of UserMonsters, so the expected team array uses FillTeams'
        // index formula. For example, slot 5 (Team2_2) takes key index (2+1+2)%5 = 0.
        Assert.Equal(Enumerable.Range(0, 9).Select(i => keys[(i / 3 + 1 + i % 3) % 5]), Game.Player.TeamMonArray);
        Assert.True(On("FightPanel") && !On("MainPanel"));
        Assert.Equal("Pets/1", Game.Find<Image>(A + "FightPanel/BattleTeamImages_8").sprite.name);
    }

    [Fact]
    public void LadderFightWithTheSelectedTeamChangesTheStars() {
        Open();
        FillTeams();
        string s = Fight(3);
        // Team 3 lights frame index 2, and only the chosen team's frame is on.
        Assert.True(On("FightPanel/FightUITeamFrames_2") && !On("FightPanel/FightUITeamFrames_0"));
        // The waiting dots show while the request is out.
        Assert.Contains(A + "waitingPanel/waitingDots: ..", s);
        Assert.Contains("PlayerPetsLayout/PetICell(Clone)/NameLabel: Motres", s);
        Assert.Contains("ResultPanel/arenaRewardsGameObjects/arenaExpRewards: +1", s);
        Game.Run("click Canvas/FightUI/ResultPanel/QuitBtn", "wait 2");
        // This fight leaves the player with one star, and the first star icon is lit.
        Assert.Equal(1, Game.Player.arenaStars);
        Assert.True(On("NormalLevelGo/StarsArray_0"));
        // Surrendering the next fight takes the star back to zero and the icon goes dark.
        Game.Run($"click {A}FightPanel/RequestFightBtn", "wait 5", "click Canvas/FightUI/MainPanel/SurrenderBtn",
            "click Canvas/MessageBox/OkBtn", "wait 2");
        Assert.Equal(0, Game.Player.arenaStars);
        Assert.False(On("NormalLevelGo/StarsArray_0"));
    }

    [Fact]
    public void ReopenedArenaFightsWithTeam2() {
        Open();
        FillTeams();
        Game.Run($"click {A}CloseBtn", "click Canvas/MainUI/ArenaBtn", "wait 1");
        // After the arena is reopened, the filled teams are kept and the fight panel can be used
        // straight away.
        string s = Game.Run($"click {A}FightPanel/Team2Collider", $"click {A}FightPanel/RequestFightBtn", "wait 5");
        // One fight screen, with team 2's pets: the closed arena's handler opens none.
        string[] pets = s.Substring(s.LastIndexOf("-- screen")).Split('\n').Where(l => l.Contains("PlayerPetsLayout/PetICell(Clone)/NameLabel"))
            .Select(l => l.Substring(l.LastIndexOf(' ') + 1)).ToArray();
        // Team 2 was filled from bag cells 2, 3 and 4. Only the last screen's pet names are taken,
        // each being the text after the last space.
        Assert.Equal(new[] { "Fizzwick", "Gloomfin", "Sparrock" }, pets);
    }

    [Fact]
    public void WaitingPanelGoesAfter15sWithoutAnAnswer() {
        Open();
        try {
            // Unreachable is static and shared by every test, so finally puts it back even when an
            // assertion fails.
            GameServer.Unreachable = true;
            FillTeams();
            Game.Run("wait 1");
            // Without an answer, one dot shows after a second. The panel is still up at 13 seconds
            // and gone by 15, returning to the main panel.
            Assert.Equal(".", Game.Text(A + "waitingPanel/waitingDots"));
            Game.Run("wait 12");
            Assert.True(On("waitingPanel"));
            Game.Run("wait 2");
            Assert.True(!On("waitingPanel") && On("MainPanel"));
        } finally {
            GameServer.Unreachable = false;
        }
    }

    [Fact]
    public void LegendRankListsRanksInOrder() {
        Open();
        string s = Game.Run($"click {A}WeekRankingListBtn", $"click {A}ArenaBtn", $"click {A}WeekRankingListBtn");
        Assert.Contains(A + "TitleLabel: Legend Rank", s);
        string list = A + "RankListpanel/ArenaRankScrollController/Content/";
        for (int i = 0; i < 4; i++) {
            // i=0 reads "1. Champion1  96 stars" and i=3 reads "4. Champion4  84 stars", four
            // stars apart.
            Assert.Equal($"{i + 1}. Champion{i + 1}  {96 - 4 * i} stars", Game.Text(list + i + "/Text"));
        }
        // There is no fifth row: a player with no stars is not among the legends.
        Assert.Null(GameObject.Find(list + "4"));
    }

    [Fact]
    public void StoreBuysWithMedalsAndRefusesWithoutEnough() {
        Open();
        string gold = A + "ArenaShopPanel/arenaShopGold", cells = A + "ArenaShopPanel/ShopScrollController/Content/";
        string s = Click("SpecialShopBtn");
        Assert.Contains(cells + "0/Text: exp x1: 50 silver", s);
        Assert.Contains(cells + "2/Text: legendMon x1: 30 gold", s);
        // The exp item costs 50 silver, so silver goes from 150 to 100.
        Assert.Contains("arenaShopSilver: 100", Game.Run($"click {cells}0", "wait 1"));
        Game.Run($"click {cells}2", "wait 1");
        // The legend monster costs 30 gold and only 20 is held, so the purchase is refused and the
        // gold stays at 20.
        Assert.Equal("20", Game.Text(gold));
        // Collecting the rewards adds 10 gold, making 30, and the store is then opened again.
        Game.Run($"click {A}RewardButton", $"click {A}RewardPanel/RewardPanelOkBtn", "wait 1", $"click {A}SpecialShopBtn");
        int mons = GameManger.Instance.UserMonsters.Count;
        Game.Run($"click {cells}2", "wait 1");
        // 30 - 30 = 0 gold, and the bought legend monster joins UserMonsters.
        Assert.Equal("0", Game.Text(gold));
        Assert.Equal(mons + 1, GameManger.Instance.UserMonsters.Count);
    }

    [Fact]
    public void RewardsAreCollectedThenTheButtonCloses() {
        Open();
        string p = A + "RewardPanel/", s = Click("RewardButton");
        foreach (string l in new[] { "rewardGoldPrize: 10", "rewardSilverPrize: 50", "rewardLengendMonsterNum: 1", "RewardPanelOkBtn/Text: Recieve" }) {
            Assert.Contains(p + l, s);
        }
        int mons = GameManger.Instance.UserMonsters.Count;
        Game.Run($"click {p}RewardPanelOkBtn", "wait 1");
        Player pl = Game.Player;
        // 20 + 10 = 30 gold and 150 + 50 = 200 silver are credited, and the pending prizes are
        // zeroed.
        Assert.Equal((30, 200, 0), (pl.arenaGold, pl.arenaSilver, pl.arena_prize_gold + pl.arena_prize_silver + pl.arena_prize_mon));
        Assert.Equal(mons + 1, GameManger.Instance.UserMonsters.Count);
        Game.Run($"click {p}ReciveRewardButton");
        Assert.False(On("RewardPanel"));
        s = Click("RewardButton");
        // Once the prizes are collected, the panel shows none left and its button reads Close
        // instead of Recieve.
        Assert.Contains(p + "rewardLengendMonsterNum: 0", s);
        Assert.Contains(p + "RewardPanelOkBtn/Text: Close", s);
    }

    [Fact]
    public void HelpPanelsOpenAndCloseAndCloseLeavesTheArena() {
        Open();
        foreach ((string open, string panel, string close) in new[] { ("HelpBtn", "HelpPanel", "CloseHelpUIButton"),
            ("boxHelpButton", "rewardsExplainPanel", "closeBoxHelpButton") }) {
            Click(open);
            Assert.True(On(panel));
            Click(panel + "/" + close);
            Assert.False(On(panel));
        }
        // CloseBtn destroys the arena UI and makes the main screen current again.
        Game.Run($"click {A}CloseBtn", "wait 1");
        Assert.Null(GameObject.Find("Canvas/ArenaUI"));
        Assert.Equal(EnumUIType.MainUI, UIManager.Instance.CurrentUI);
    }
}
