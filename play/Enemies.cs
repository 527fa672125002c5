using UnityEngine;
using static Table;

/// <summary>The enemy prefabs: DressingSpawner's enemy fields and what the enemies spawn.</summary>
public static partial class Prefabs
{
    public static GameObject goblin, mole, bat, dropper, ghost, slug, robotwalker, ballerbot, shootingturret, boxbot,
        bitefly, death, hillfriend, devilball, devilrunner, fish, fatbug, wallcanon, bigCloud, deathTomb, jumpfly,
        walljumper, bopSkull;

    static partial void BuildEnemies()
    {
    }
}
