// Stand-in for the game's server, not rebuilt: one in-process account per run, kept in memory.
using System;
using System.Collections.Generic;
using IxsaLin;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Beltera;

/// <summary>
/// One answer; each request fills the parts it changes (others stay null / 0).
/// </summary>
public class ServerAnswer {
    public bool ok = true;
    public string error;
    public Player player;
    public Dictionary<int, Monster> monsters;
    public List<Npc> npcs;
    public Npc npc;
    public List<RankingPlayer> ranking; public int playerRank;
    public List<ArenaRankData> arenaRanks; public List<ArenaProduct> shop; public int arenaRestTime;
    public Dictionary<int, TaskPrize> taskPrizes; public List<Monster> taskMonsters;
    public int giftboxDue, loginReward;
    public FightResult fight;
    public GiftPerHour gift;
}

/// <summary>
/// Answers each request from the account's state and the request, on a later frame.
/// </summary>
public class GameServer {
    /// <summary>
    /// Set by a test: every request then answers null.
    /// </summary>
    public static bool Unreachable;

    static readonly string[] Names = { "Motres", "Pebblor", "Fizzwick", "Gloomfin", "Sparrock", "Aurelisk" };
    const int LegendMid = 6;
    /// <summary>
    /// Past this many arena stars the account is a legend, ranked among the legend players.
    /// </summary>
    const int LegendStars = 80;
    /// <summary>
    /// The legend players' ranks, in the order the server sends them.
    /// </summary>
    static readonly int[] ChampionRanks = { 3, 1, 4, 2 };
    const int TaskLevels = 45;

    Player p = new Player {
        name = "player", level = 1, cups = 40, gold = 200, bait = 3, shoes = 2, mon1 = 1, mon2 = 2, mon3 = 3,
        arenaSilver = 150, arenaGold = 20,
        arena_prize_gold = 10, arena_prize_silver = 50, arena_prize_mon = LegendMid
    };
    Dictionary<int, Monster> mons = new Dictionary<int, Monster>();
    Dictionary<int, Npc> npcs = new Dictionary<int, Npc>();
    int nextMon = 1, nextNpc = 1;
    int exp;
    float giftStart;
    int giftDue = 20;

    public GameServer() {
        for (int i = 0; i < 5; i++) {
            AddMon(i + 1, 3 + i + i / 3);
        }
    }

    public void Login(Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            giftStart = Time.time;
            giftDue = 20;
            p.gold += 100;
            ServerAnswer a = Answer();
            a.monsters = Mons();
            a.npcs = new List<Npc>();
            for (int i = 0; i < 3; i++) {
                a.npcs.Add(Copy(NewNpc(Random.Range(1, 4))));
            }
            a.ranking = new List<RankingPlayer>();
            string[] who = { "Ayla", "Borin", "Cato", "Dree", "Enzo" };
            a.playerRank = 1;
            for (int i = 0; i < 5; i++) {
                RankingPlayer r = new RankingPlayer { TopValue = i + 1, name = who[i], level = 20 - 2 * i, cups = 500 - 80 * i };
                for (int k = 0; k < i % 4; k++) {
                    r.pets.Add(new RankingPetUnit { name = Names[k], id = k + 1, level = r.level - k });
                }
                a.ranking.Add(r);
                if (r.cups > p.cups) {
                    a.playerRank++;
                }
            }
            a.taskPrizes = new Dictionary<int, TaskPrize>();
            for (int l = 1; l <= TaskLevels; l++) {
                a.taskPrizes[l] = Prize(l);
            }
            a.giftboxDue = giftDue;
            a.loginReward = 100;
            return a;
        });
    }

    public void SearchOpponent(Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            ServerAnswer a = Answer();
            a.npc = Copy(NewNpc(Random.Range(1, 4)));
            return a;
        });
    }

    public void FightNpc(int npcId, Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            Npc n;
            if (!npcs.TryGetValue(npcId, out n)) {
                return Refuse("unknown npc");
            }
            npcs.Remove(npcId);
            FightResult r = Fight(Team(p.mon1, p.mon2, p.mon3), n, new FightResult());
            r.prize_exp = (r.isWin ? 10 : 2) * n.level;
            r.prize_cups = r.isWin ? 5 + n.level : -Math.Min(p.cups, 5);
            r.prize_expbooks = r.isWin ? 1 : 0;
            exp += r.prize_exp;
            p.level = 1 + exp / 100;
            p.cups += r.prize_cups;
            ServerAnswer a = Answer();
            a.fight = r;
            return a;
        });
    }

    public void Flee(int npcId, Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            npcs.Remove(npcId);
            p.cups = Math.Max(0, p.cups - 3);
            return Answer();
        });
    }

    public void TaskEnemies(int level, Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            ServerAnswer a = Answer();
            a.taskMonsters = TaskMons(level);
            return a;
        });
    }

    public void FightTask(int level, Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            if (level != p.task + 1) {
                return Refuse("level not open");
            }
            Npc n = new Npc { name = "Level " + level, monsters = TaskMons(level) };
            FightResult r = Fight(Team(p.mon1, p.mon2, p.mon3), n, new FightResult());
            if (r.isWin) {
                TaskPrize t = Prize(level);
                p.task = level;
                p.gold += t.gold;
            }
            ServerAnswer a = Answer();
            a.fight = r;
            return a;
        });
    }

    public void FetchGiftbox(Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            if (Time.time - giftStart < giftDue) {
                return Refuse("gift box not due");
            }
            GiftPerHour g = new GiftPerHour { balls = Random.Range(1, 4), candy = Random.Range(1, 4), isLure = Random.Range(0, 2) == 1 };
            if (g.isLure) {
                g.lures = Random.Range(1, 3);
                p.bait += g.lures;
            } else {
                g.boots = Random.Range(1, 3);
                p.shoes += g.boots;
            }
            giftStart = Time.time;
            giftDue = 3600;
            ServerAnswer a = Answer();
            a.gift = g;
            a.giftboxDue = giftDue;
            return a;
        });
    }

    public void Lure(int latitude, int longitude, Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            if (p.bait <= 0) {
                return Refuse("no bait");
            }
            p.bait--;
            return Answer();
        });
    }

    public void UseShoe(Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            if (p.shoes <= 0) {
                return Refuse("no boots");
            }
            p.shoes--;
            return Answer();
        });
    }

    public void HitAdBox(int boxId, Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            p.gold += 10 * (Math.Abs(boxId) % 5 + 1);
            return Answer();
        });
    }

    public void HitAdUI(Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            p.gold += 50;
            return Answer();
        });
    }

    public void ArenaInit(Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            ServerAnswer a = Answer();
            a.arenaRanks = new List<ArenaRankData>();
            foreach (int rank in ChampionRanks) {
                int below = p.arena_rank > 0 && rank >= p.arena_rank ? 1 : 0;
                a.arenaRanks.Add(new ArenaRankData { name = "Champion" + rank, id = 100 + rank, rank = rank + below, star = ChampionStars(rank), level = 30 - rank });
            }
            if (p.arena_rank > 0) {
                a.arenaRanks.Add(new ArenaRankData { name = p.name, rank = p.arena_rank, star = p.arenaStars, level = p.level });
            }
            a.shop = Shop();
            a.arenaRestTime = (int)(86400 - Time.time % 86400);
            return a;
        });
    }

    public void SetArenaBattleTeam(int[] monsterIds, Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            if (monsterIds == null || monsterIds.Length != 9 || Array.Exists(monsterIds, id => !mons.ContainsKey(id))) {
                return Refuse("bad team");
            }
            p.TeamMonArray = (int[])monsterIds.Clone();
            return Answer();
        });
    }

    public void ArenaOpponent(Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            ServerAnswer a = Answer();
            a.npc = Copy(NewNpc(3));
            return a;
        });
    }

    public void ArenaFight(int npcId, int team, Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            Npc n;
            if (team < 1 || team > 3 || !npcs.TryGetValue(npcId, out n)) {
                return Refuse("unknown npc or team");
            }
            npcs.Remove(npcId);
            int[] t = p.TeamMonArray;
            int s = (team - 1) * 3;
            ArenaFightResult r = (ArenaFightResult)Fight(Team(t[s], t[s + 1], t[s + 2]), n, new ArenaFightResult { isArena = true });
            r.earnExp = r.isWin ? 1 : (p.arenaStars > 0 ? -1 : 0);
            p.arenaStars += r.earnExp;
            ServerAnswer a = Answer();
            a.fight = r;
            return a;
        });
    }

    public void ArenaFlee(int npcId, Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            npcs.Remove(npcId);
            p.arenaStars = Math.Max(0, p.arenaStars - 1);
            return Answer();
        });
    }

    public void CollectArenaRewards(Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            p.arenaGold += p.arena_prize_gold;
            p.arenaSilver += p.arena_prize_silver;
            if (p.arena_prize_mon > 0) {
                AddMon(p.arena_prize_mon, 10);
            }
            p.arena_prize_gold = p.arena_prize_silver = p.arena_prize_mon = 0;
            ServerAnswer a = Answer();
            a.monsters = Mons();
            return a;
        });
    }

    public void BuyArenaProduct(string productId, Action<ServerAnswer> onAnswer) {
        Send(onAnswer, () => {
            ArenaProduct pr = Shop().Find(x => x.productID == productId);
            bool gold = pr != null && pr.payType == ArenaProduct.PayType.gold;
            if (pr == null || (gold ? p.arenaGold : p.arenaSilver) < pr.needMoney) {
                return Refuse("cannot buy");
            }
            if (gold) {
                p.arenaGold -= pr.needMoney;
            } else {
                p.arenaSilver -= pr.needMoney;
            }
            ArenaLegendMonProduct lm = pr as ArenaLegendMonProduct;
            if (lm != null) {
                AddMon(lm.monId, lm.level);
            }
            ServerAnswer a = Answer();
            a.monsters = Mons();
            return a;
        });
    }

    /// <summary>
    /// Computes the answer now (unless unreachable) and hands it over 0.1 s later.
    /// </summary>
    void Send(Action<ServerAnswer> onAnswer, Func<ServerAnswer> compute) {
        ServerAnswer a = Unreachable ? null : compute();
        Host.Later(0.1f, () => onAnswer(a));
    }

    /// <summary>
    /// Plays front against front until one side is empty; winner 0 = the player's front won.
    /// </summary>
    FightResult Fight(List<Monster> mine, Npc n, FightResult r) {
        List<Monster> theirs = n.monsters.GetRange(0, Math.Min(3, n.monsters.Count));
        r.turns = new List<FightTurn>();
        int i = 0, j = 0;
        while (i < mine.Count && j < theirs.Count) {
            int w = mine[i].level + Random.Range(0, 6) >= theirs[j].level + Random.Range(0, 6) ? 0 : 1;
            r.turns.Add(new FightTurn { winner = w });
            if (w == 0) {
                j++;
            } else {
                i++;
            }
        }
        r.isWin = j == theirs.Count;
        return r;
    }

    /// <summary>
    /// The account with its legend rank: 0 up to LegendStars, else one past the legend players with more stars.
    /// </summary>
    ServerAnswer Answer() {
        p.arena_rank = 0;
        if (p.arenaStars > LegendStars) {
            p.arena_rank = 1;
            foreach (int rank in ChampionRanks) {
                p.arena_rank += ChampionStars(rank) > p.arenaStars ? 1 : 0;
            }
        }
        return new ServerAnswer { player = Copy(p) };
    }

    static int ChampionStars(int rank) {
        return 100 - 4 * rank;
    }

    static ServerAnswer Refuse(string why) {
        return new ServerAnswer { ok = false, error = why };
    }

    List<Monster> Team(params int[] keys) {
        return new List<int>(keys).FindAll(mons.ContainsKey).ConvertAll(k => mons[k]);
    }

    void AddMon(int mid, int level) {
        mons[nextMon++] = Mon(mid, level);
    }

    Dictionary<int, Monster> Mons() {
        Dictionary<int, Monster> d = new Dictionary<int, Monster>();
        foreach (KeyValuePair<int, Monster> kv in mons) {
            d[kv.Key] = Mon(kv.Value.mid, kv.Value.level);
        }
        return d;
    }

    Npc NewNpc(int count) {
        Npc n = new Npc { id = nextNpc++, level = Random.Range(1, 10), cups = Random.Range(0, 100) };
        n.name = "Trainer" + n.id;
        for (int i = 0; i < count; i++) {
            n.monsters.Add(Mon(Random.Range(1, LegendMid), Random.Range(2, 10)));
        }
        npcs[n.id] = n;
        return n;
    }

    /// <summary>
    /// The three enemies of a task level, the same each time.
    /// </summary>
    static List<Monster> TaskMons(int level) {
        List<Monster> l = new List<Monster>();
        for (int i = 0; i < 3; i++) {
            l.Add(Mon(1 + (level + i) % 5, 1 + level / 2 + i));
        }
        return l;
    }

    static TaskPrize Prize(int level) {
        return new TaskPrize { gold = 30 + 20 * level, balls = 1 + level / 5, candy = 1 + level / 10 };
    }

    static List<ArenaProduct> Shop() {
        return new List<ArenaProduct> {
            new ArenaProduct { productID = "exp1", payType = ArenaProduct.PayType.silver, productType = ArenaProduct.ProductType.exp, needMoney = 50, buyNumber = 1 },
            new ArenaProduct { productID = "pick1", payType = ArenaProduct.PayType.silver, productType = ArenaProduct.ProductType.pick, needMoney = 80, buyNumber = 1 },
            new ArenaLegendMonProduct { productID = "legend1", payType = ArenaProduct.PayType.gold, productType = ArenaProduct.ProductType.legendMon, needMoney = 30, buyNumber = 1, monId = LegendMid, level = 10 }
        };
    }

    static Player Copy(Player s) {
        return new Player {
            name = s.name, level = s.level, cups = s.cups, gold = s.gold, bait = s.bait, shoes = s.shoes, task = s.task,
            mon1 = s.mon1, mon2 = s.mon2, mon3 = s.mon3, TeamMonArray = (int[])s.TeamMonArray.Clone(),
            arenaSilver = s.arenaSilver, arenaGold = s.arenaGold, arenaStars = s.arenaStars, arena_rank = s.arena_rank,
            arena_prize_gold = s.arena_prize_gold, arena_prize_silver = s.arena_prize_silver,
            arena_prize_mon = s.arena_prize_mon, model = s.model
        };
    }

    static Monster Mon(int mid, int level) {
        return new Monster { name = Names[mid - 1], mid = mid, level = level };
    }

    static Npc Copy(Npc s) {
        return new Npc { id = s.id, name = s.name, level = s.level, cups = s.cups, monsters = s.monsters.ConvertAll(m => Mon(m.mid, m.level)) };
    }
}
