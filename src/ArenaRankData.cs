/*
 * Entry of the arena rank list; CompareByRank sorts ascending by rank, with null entries after
 * every non-null one.
 */
using UnityEngine;

public class ArenaRankData {
    public string name;
    public int id;
    public int star;
    public int rank;
    public int level;

    public static int CompareByRank(ArenaRankData x, ArenaRankData y) {
        if (x == null) {
            if (y == null) {
                return 0;
            }
            return 1;
        }

        if (y == null) {
            return -1;
        }

        return x.rank.CompareTo(y.rank);
    }
}
