using IxsaLin;
using UnityEngine;

namespace Beltera {
    /// <summary>
    /// Sends the game's requests to the server and puts its answers into GameManger, then raises the
    /// event the views wait for.
    /// </summary>
    public class NetManager : Singleton<NetManager> {
        GameServer server = new GameServer();

        GameManger Game {
            get { return GameManger.Instance; }
        }

        /// <summary>
        /// Stores the player and monsters an answer brings; false when the server was not reached or
        /// refused. The open screens show a changed player at once unless refresh is off.
        /// </summary>
        bool Apply(ServerAnswer answer, bool refresh = true) {
            if (answer == null || !answer.ok) {
                Debug.Log(answer == null ? "Network error." : answer.error);
                return false;
            }
            if (answer.monsters != null) {
                Game.UserMonsters = answer.monsters;
            }
            if (answer.player != null) {
                Game.ThePlayer = answer.player;
                if (refresh) {
                    UIManager.Instance.UpdateUserDataLabels();
                }
            }
            return true;
        }

        public void Login() {
            server.Login(answer => {
                if (!Apply(answer, false)) {
                    Game.UserInit?.Invoke(false);
                    return;
                }
                Game.MapNpcs.Clear();
                foreach (Npc npc in answer.npcs) {
                    Game.MapNpcs[npc.id] = npc;
                }
                Game.RankingLists = answer.ranking;
                Game.PlayerRank = answer.playerRank;
                Game.TaskPrizes = answer.taskPrizes;
                Game.GiftboxDue = answer.giftboxDue;
                Game.LoginReward = answer.loginReward;
                Game.UserInit?.Invoke(true);
            });
        }

        /// <summary>
        /// Asks for an opponent for a player fight.
        /// </summary>
        public void FightUI() {
            // The event is read when the answer comes: the fight screen subscribes after this call.
            server.SearchOpponent(answer => OnOpponent(answer, Game.UserRequestNpcRecived));
        }

        /// <summary>
        /// Keeps the opponent among MapNpcs and tells its id, or -1 when there is none.
        /// </summary>
        void OnOpponent(ServerAnswer answer, System.Action<int> received) {
            if (!Apply(answer)) {
                received?.Invoke(-1);
                return;
            }
            Game.MapNpcs[answer.npc.id] = answer.npc;
            received?.Invoke(answer.npc.id);
        }

        public void FightNPC(int npcid) {
            server.FightNpc(npcid, OnFight);
        }

        public void FightTask(int level) {
            server.FightTask(level, OnFight);
        }

        public void ArenaFight(int npcid, int team) {
            server.ArenaFight(npcid, team, OnFight);
        }

        void OnFight(ServerAnswer answer) {
            // The fight screen refreshes the labels when it closes.
            if (Apply(answer, false)) {
                Game.UserFightRecive?.Invoke(answer.fight);
            }
        }

        /// <summary>
        /// Asks for the three enemies of a task level.
        /// </summary>
        public void RequestTaskFight(int level) {
            server.TaskEnemies(level, answer => {
                if (!Apply(answer)) {
                    Game.UserRequestTaskFightRecived?.Invoke(-1);
                    return;
                }
                Game.TaskMonsters = answer.taskMonsters;
                Game.UserRequestTaskFightRecived?.Invoke(level);
            });
        }

        public void Flee(int npcid) {
            server.Flee(npcid, answer => Apply(answer));
        }

        public void FetchGiftbox() {
            server.FetchGiftbox(answer => {
                if (!Apply(answer)) {
                    return;
                }
                Game.GiftboxDue = answer.giftboxDue;
                Game.UserOnGiftRecived?.Invoke();
                UIManager.Instance.OpenUI(EnumUIType.GiftUI, answer.gift);
            });
        }

        public void Lure(int latitude, int longitude) {
            server.Lure(latitude, longitude, answer => Apply(answer));
        }

        /// <summary>
        /// Uses a boot; the boot label shows the free-move countdown meanwhile, so it is not refreshed.
        /// </summary>
        public void UseShoe() {
            server.UseShoe(answer => Apply(answer, false));
        }

        public void HitAdBox(int boxid) {
            server.HitAdBox(boxid, answer => Apply(answer));
        }

        public void HitAdUI() {
            server.HitAdUI(answer => Apply(answer));
        }

        public void ArenaInit() {
            server.ArenaInit(answer => {
                if (!Apply(answer)) {
                    return;
                }
                Game.ArenaRankList = answer.arenaRanks;
                Game.shopLists = answer.shop;
                Game.ArenaRewardRestTime = answer.arenaRestTime;
                Game.ArenaRewardLastRequestTime = Time.time;
                UIManager.Instance.OpenUI(EnumUIType.ArenaUI);
            });
        }

        public void SetArenaBattleTeam(int[] team) {
            server.SetArenaBattleTeam(team, answer => {
                if (Apply(answer)) {
                    Game.UserOnArenaSetBattleTeam?.Invoke(0);
                }
            });
        }

        /// <summary>
        /// Asks for an arena opponent.
        /// </summary>
        public void ArenaFightUI() {
            server.ArenaOpponent(answer => OnOpponent(answer, Game.UserOnArenaRequestFight));
        }

        public void ArenaFlee(int npcid) {
            server.ArenaFlee(npcid, answer => Apply(answer));
        }

        public void CollectArenaRewards() {
            server.CollectArenaRewards(answer => Apply(answer));
        }

        public void BuyArenaProduct(string productID) {
            server.BuyArenaProduct(productID, answer => Apply(answer));
        }
    }
}
