/*
 * Carries one fight's outcome: whether it was won, its rewards, its turns, the enemy, and the
 * arena flag.
 */
using System.Collections.Generic;

namespace IxsaLin {
    public class FightResult {
        public bool isWin;
        public int prize_exp;
        public int prize_cups;
        public int prize_expbooks;
        public List<Beltera.FightTurn> turns;
        public Beltera.Enemy enemy;
        public bool isArena;
    }
}
