using System;
using System.Collections.Generic;
using IxsaLin;
using Localization;
using UnityEngine;

namespace Beltera {
    /// <summary>
    /// The client's state of the game, filled from the server's answers by NetManager, and the events
    /// the views subscribe to.
    /// </summary>
    public class GameManger : Singleton<GameManger> {
        public Player ThePlayer;
        public Dictionary<int, Monster> UserMonsters = new Dictionary<int, Monster>();
        /// <summary>
        /// Opponents by id: the map's NPCs and those the server found for a fight.
        /// </summary>
        public Dictionary<int, Npc> MapNpcs = new Dictionary<int, Npc>();
        public List<RankingPlayer> RankingLists = new List<RankingPlayer>();
        public int PlayerRank;
        public List<ArenaRankData> ArenaRankList = new List<ArenaRankData>();
        public List<ArenaProduct> shopLists = new List<ArenaProduct>();
        public Dictionary<int, TaskPrize> TaskPrizes = new Dictionary<int, TaskPrize>();
        /// <summary>
        /// The three enemies of the task level asked for last.
        /// </summary>
        public List<Monster> TaskMonsters = new List<Monster>();
        /// <summary>
        /// Seconds passed since the last gift box, and the seconds until the next one is due.
        /// </summary>
        public int GiftboxTime;
        public int GiftboxDue;
        public int LoginReward;
        public int CatchCount;
        public int FightCount;
        public GameState State = GameState.Normal;
        public DateTime FlyShoeTime;
        /// <summary>
        /// Time.time of the arena's answer, and the season's seconds left at that time.
        /// </summary>
        public float ArenaRewardLastRequestTime;
        public int ArenaRewardRestTime;
        public bool SoundOn = true;
        public LanguageEnum CurrentLanguage;

        public Action<bool> UserInit;
        public Action UserOnGiftRecived;
        public Action<int> UserRequestNpcRecived;
        public Action<int> UserRequestTaskFightRecived;
        public Action<FightResult> UserFightRecive;
        public Action<int> UserOnArenaSetBattleTeam;
        public Action<int> UserOnArenaRequestFight;

        /// <summary>
        /// The NPCs' objects on the map, by NPC id.
        /// </summary>
        Dictionary<int, GameObject> mapObjects = new Dictionary<int, GameObject>();

        /// <summary>
        /// Logs in; UserInit tells the result.
        /// </summary>
        public void InitGame() {
            NetManager.Instance.Login();
        }

        /// <summary>
        /// A boot is used: free move starts now.
        /// </summary>
        public void StartFlyShoe() {
            FlyShoeTime = DateTime.Now;
            NetManager.Instance.UseShoe();
        }

        /// <summary>
        /// Puts each NPC of MapNpcs on the map around center, as an object with MapObjectComponent.
        /// </summary>
        public void PlaceMapNpcs(Vector3 center) {
            int i = 0;
            foreach (int id in MapNpcs.Keys) {
                GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/MapItem/Npc"));
                go.name = "Npc" + id;
                go.transform.position = center + Quaternion.Euler(0, 120 * i++, 0) * new Vector3(0, 0, 15);
                go.GetComponent<MapObjectComponent>().mapid = id;
                mapObjects[id] = go;
            }
        }

        /// <summary>
        /// Takes an object off the map and out of MapNpcs.
        /// </summary>
        public void RemoveMapObject(MapObjectType type, int id) {
            GameObject go;
            if (mapObjects.TryGetValue(id, out go)) {
                GameObject.Destroy(go);
                mapObjects.Remove(id);
            }
            MapNpcs.Remove(id);
        }
    }
}
