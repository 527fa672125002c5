/*
 * Creates prefab instances in the scene: enemies, props, loot, guns, doors and explosions. All
 * placement goes through Spawn, which drops requests near the world origin and can pull a point
 * inside the level first. Awake stores the instance in the static PLEASE field, and the static
 * loot helpers use that field, so they work only after Awake has run. Door and entry spawns also
 * clear nearby candidate positions from the WalkerGenerator in the scene, so later spawns keep
 * away from them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DressingSpawner : MonoBehaviour
{
    [Header("Enemies: ")]
    public GameObject goblin;
    public GameObject mole;
    public GameObject bat;
    public GameObject dropper;
    public GameObject ghost;
    public GameObject slug;
    public GameObject robotwalker;
    public GameObject ballerbot;
    public GameObject shootingturret;
    public GameObject boxbot;
    public GameObject bitefly;
    public GameObject death;
    public GameObject hillfriend;
    public GameObject devilball;
    public GameObject devilrunner;
    public GameObject fish;
    public GameObject fatbug;
    public GameObject wallcanon;
    public GameObject bigCloud;
    public GameObject deathTomb;
    public GameObject jumpfly;
    public GameObject walljumper;
    public GameObject bopSkull;
    [Header("Props: ")]
    public GameObject newdoorway;
    public GameObject newbutthole;
    public GameObject hanglamp;
    public GameObject spirit;
    public GameObject lootammo;
    public GameObject lootheart;
    public GameObject lootfruit;
    public GameObject lootcoin;
    public GameObject chest;
    public GameObject critter;
    public GameObject fakePlatform;
    public GameObject fruit;
    public GameObject clothesrack;
    public GameObject gravestone;
    public GameObject flowerball;
    public GameObject sallyball;
    public GameObject ankh;
    public GameObject grammophone;
    [Header("Guns: ")]
    public GameObject shotgun;
    public GameObject rifle;
    public GameObject gunAltar;
    public GameObject explosion;
    [Header("Misc: ")]
    public GameObject twinklestar;
    public GameObject headtree;
    public GameObject rune;
    public GameObject ammo;
    public GameObject heart;
    public GameObject merchant;
    public GameObject sellaltar;

    /// <summary>
    /// Set in Awake. If several spawners exist, the last one to wake wins.
    /// </summary>
    public static DressingSpawner PLEASE;

    void Awake()
    {
        PLEASE = this;
    }

    /// <summary>
    /// Returns null without spawning anything when n is positive and the position is within about
    /// 0.32 units of the origin. With n of zero it returns an empty list. Each copy is offset by a
    /// random point in a circle of radius spread. The point is not moved inside the level.
    /// </summary>
    public List<GameObject> SpawnCluster(GameObject prefab, Vector2 position, int n, float spread = 1f)
    {
        List<GameObject> spawnlist = new List<GameObject>();
        for (int i = 0; i < n; i++)
        {
            // The check does not depend on i, so it either fails on the first pass or never.
            if (position.sqrMagnitude < 0.1f)
                return null;

            spawnlist.Add(Instantiate(prefab, (Vector3)position + (Vector3)Random.insideUnitCircle * spread, Quaternion.identity) as GameObject);
        }
        return spawnlist;
    }

    public GameObject Spawn(GameObject prefab, Vector2 position, bool insideLevel = true)
    {
        if (prefab == null)
        {
            print("trying to spawn null prefab");
            return null;
        }
        // A squared length under 0.1 means within about 0.316 units of the origin. Such requests
        // are dropped and return null.
        if (position.sqrMagnitude < 0.1f)
            return null;

        if (insideLevel)
            position = GameControls.ClosestInsidePosition(position, 0.5f);

        return Instantiate(prefab, (Vector3)position, Quaternion.identity) as GameObject;
    }

    /// <summary>
    /// Each call keeps its own prefab and position, so overlapping calls spawn independently.
    /// </summary>
    public void DelayedSpawn(GameObject prefab, Vector2 pos, float time)
    {
        StartCoroutine(DelayedSpawnRoutine(prefab, pos, time));
    }

    private IEnumerator DelayedSpawnRoutine(GameObject prefab, Vector2 pos, float time)
    {
        yield return new WaitForSeconds(time);
        // Skips the inside-level adjustment, like the first explosion.
        Spawn(prefab, pos, false);
    }

    /// <summary>
    /// Spawns one explosion now and plays its sound, then two more at the same spot after 0.1 s and
    /// 0.2 s, when i is 1 and 2.
    /// </summary>
    public void Explosion(Vector2 pos)
    {
        SoundEffectsBank sfx = (Spawn(explosion, pos, false)).GetComponent<SoundEffectsBank>();
        sfx.Explosion();
        for (int i = 1; i < 3; i++)
            DelayedSpawn(explosion, pos, 0.1f * i);
    }

    public CritterBehaviour SpawnCritter(Vector2 position, CritterBehaviour.CritterType type)
    {
        // Uses Instantiate directly, so unlike Spawn it has no null check, no origin check and no
        // move inside the level.
        CritterBehaviour crit = ((GameObject)Instantiate(critter, position, Quaternion.identity)).GetComponent<CritterBehaviour>();
        crit.critter = type;
        return crit;
    }

    public WorldSnakeDoorway SpawnEndDoor(Vector2 pos, string leveltoload = "none", float turnMod = 0.075f, float emptyRadius = 5)
    {
        WorldSnakeDoorway wsd = Spawn(newdoorway, pos, false).GetComponent<WorldSnakeDoorway>();
        wsd.turnMod = turnMod;
        wsd.leveltoload = leveltoload;

        // A radius of 0.1 or less skips clearing entirely. SpawnSpecialSnake relies on this by
        // passing 0.
        if (emptyRadius > 0.1f)
            RemoveSpawnPositionsAround(pos, emptyRadius);

        return wsd;
    }

    public WorldSnakeHead SpawnButthole(Vector2 pos, float turnMod = 0.075f, float emptyradius = 5)
    {
        // The entry object is placed 2 units above pos, but the clearing below is centred on pos
        // itself.
        WorldSnakeHead bolehole = Spawn(newbutthole, pos + new Vector2(0f, 2f), false).GetComponent<WorldSnakeHead>();
        bolehole.GetComponent<ButtHoleEntry>().turnMod = turnMod;
        bolehole.reversedSnake = true;
        RemoveSpawnPositionsAround(pos, emptyradius);
        return bolehole;
    }

    /// <summary>
    /// Does nothing when there is no WalkerGenerator. Otherwise it removes every ground, air and
    /// wall candidate strictly closer than radius. Radius 0 removes nothing.
    /// </summary>
    public void RemoveSpawnPositionsAround(Vector2 pos, float radius = 5f)
    {
        WalkerGenerator gen = FindObjectOfType<WalkerGenerator>();
        if (gen != null)
        {
            int amo = gen.groundpositions.Count;
            for (int j = 0; j < amo; j++)
            {
                if ((pos - gen.groundpositions[j]).magnitude < radius)
                {
                    gen.groundpositions.RemoveAt(j);
                    // After RemoveAt the next element shifts into index j. Decrementing j and amo
                    // re-checks that slot and keeps the bound equal to the shrinking count.
                    // Example: with [a, b, c] and a removed, j goes back to 0 and b is tested
                    // next.
                    j--;
                    amo--;
                }
            }
            amo = gen.airpositions.Count;
            for (int j = 0; j < amo; j++)
            {
                if ((pos - gen.airpositions[j]).magnitude < radius)
                {
                    gen.airpositions.RemoveAt(j);
                    j--;
                    amo--;
                }
            }
            amo = gen.wallpositions.Count;
            for (int j = 0; j < amo; j++)
            {
                if ((pos - gen.wallpositions[j]).magnitude < radius)
                {
                    gen.wallpositions.RemoveAt(j);
                    j--;
                    amo--;
                }
            }
        }
    }

    /// <summary>
    /// Static shortcuts through PLEASE. These go through Spawn with insideLevel true, so each drop
    /// is pulled inside the level.
    /// </summary>
    public static HeartDrop Heart(Vector2 pos)
    {
        return PLEASE.Spawn(PLEASE.lootheart, pos).GetComponent<HeartDrop>();
    }

    public static void Ammo(Vector2 pos, int amount)
    {
        // Spawns amount separate pickups at the same point, and none for zero or negative amounts.
        for (int i = 0; i < amount; i++)
            PLEASE.Spawn(PLEASE.lootammo, pos);
    }

    public static void Fruit(Vector2 pos, int amount)
    {
        for (int i = 0; i < amount; i++)
            PLEASE.Spawn(PLEASE.lootfruit, pos);
    }
}
