/*
 * Data for an arena shop product that grants a legend monster.
 */
using UnityEngine;

public class ArenaLegendMonProduct : ArenaProduct {
    public int monId;
    public int level;
}
