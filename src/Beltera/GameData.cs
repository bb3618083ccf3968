using System.Collections.Generic;

namespace Beltera {
    /// <summary>
    /// The account as the server sends it.
    /// </summary>
    public class Player {
        public string name;
        public int level;
        public int cups;
        public int gold;
        public int bait;
        public int shoes;
        /// <summary>
        /// The last task level cleared; the current level is one past it.
        /// </summary>
        public int task;
        /// <summary>
        /// The fight team: -1 for an empty slot, else a key of GameManger.UserMonsters.
        /// </summary>
        public int mon1 = -1;
        public int mon2 = -1;
        public int mon3 = -1;
        /// <summary>
        /// The three arena teams, three monster ids (UserMonsters keys) each, -1 when unset.
        /// </summary>
        public int[] TeamMonArray = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        public int arenaSilver;
        public int arenaGold;
        public int arenaStars;
        public int arena_rank;
        public int arena_prize_gold;
        public int arena_prize_silver;
        public int arena_prize_mon;
        public int model;
    }

    public class Monster {
        public string name;
        /// <summary>
        /// The kind of monster, which picks its sprite.
        /// </summary>
        public int mid;
        public int level;
    }

    public class Npc {
        public int id;
        public string name;
        public int level;
        public int cups;
        public List<Monster> monsters = new List<Monster>();
    }

    /// <summary>
    /// One turn between the two front pets: winner 0 is the player's pet, any other value the enemy's.
    /// </summary>
    public class FightTurn {
        public int winner;
    }

    public class Enemy {
    }

    public class ArenaFightResult : IxsaLin.FightResult {
        /// <summary>
        /// The change of arena stars.
        /// </summary>
        public int earnExp;
    }

    public class TaskPrize {
        public int gold;
        public int balls;
        public int candy;
    }

    public class RankingPetUnit {
        public string name;
        public int id;
        public int level;
    }

    public enum AdRwardType {
        BoxDrop,
        AdButton
    }

    public enum GameState {
        Normal,
        Walking
    }

    public enum MapObjectType {
        Npc
    }
}

/// <summary>
/// The hourly gift box's content: boots, or lures when isLure is set.
/// </summary>
public class GiftPerHour {
    public int balls;
    public int candy;
    public int boots;
    public int lures;
    public bool isLure;
}
