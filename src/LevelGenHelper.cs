/*
 * Supports level building by reading editor-placed tiles into start, end and important positions.
 * It spawns entry and exit snakes and drops random props through a LevelChunks and a
 * DressingSpawner on the same object. Awake caches both components, and every other member relies
 * on them being present. Tiles flagged takeStep move the chunk cursor before generation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelGenHelper : MonoBehaviour
{
    LevelChunks lc;
    DressingSpawner dress;

    public List<Vector2> startpositions = new List<Vector2>();
    public List<Vector2> endpositions = new List<Vector2>();
    public List<Vector2> importantpositions = new List<Vector2>();

    public int AIRS
    {
        get
        {
            return lc.AirPositions().Count;
        }
    }

    public int GROUNDS
    {
        get
        {
            return lc.GroundPositions().Count;
        }
    }

    public int WALLS
    {
        get
        {
            return lc.WallPositions().Count;
        }
    }

    public LevelChunks CHUNK
    {
        get
        {
            return lc;
        }
    }

    public DressingSpawner DRESS
    {
        get
        {
            return dress;
        }
    }

    void Awake()
    {
        lc = GetComponent<LevelChunks>();
        dress = GetComponent<DressingSpawner>();
    }

    public void SpawnSnakes(float removeradius = 5f)
    {
        if (lc == null || lc.LevelWidth < 1)
        {
            // This branch needs startpositions and endpositions to be non-empty, normally filled
            // by LoadTiles or LoadLevelFromTiles.
            dress.SpawnButthole(startpositions[Random.Range(0, startpositions.Count)]);
            dress.SpawnEndDoor(endpositions[Random.Range(0, endpositions.Count)]);
        }
        else
        {
            // A generated level puts the entry at its first cell and the exit at its last. Both
            // clear candidate positions within removeradius.
            dress.SpawnButthole(lc.FirstCellPosition, 0.075f, removeradius);
            dress.SpawnEndDoor(lc.LastCellPosition, "none", 0.075f, removeradius);
        }
    }

    public WorldSnakeSpecial SpawnSpecialSnake(Vector2 pos, string levelToLoad, Vector2 hideDir)
    {
        // turnMod 0 and emptyRadius 0, so no spawn positions are cleared around this door.
        WorldSnakeDoorway wsd = dress.SpawnEndDoor(pos, "none", 0f, 0f);
        WorldSnakeSpecial ss = wsd.gameObject.AddComponent<WorldSnakeSpecial>();
        wsd.hideDir = hideDir;
        ss.Setup(levelToLoad);
        return ss;
    }

    public bool SpawnOnGround(GameObject prefab, int chance, bool removeAfterUse = true, bool spawnParticles = false)
    {
        if (Like(chance))
        {
            Vector2 p = lc.RandomGroundPosition(removeAfterUse);
            // An x beyond 9999 marks that no ground position was returned, so nothing spawns.
            if (p.x > 9999)
                return false;
            // This Spawn places the prefab exactly at p, with no move inside the level. The chance
            // argument is passed but not used.
            Spawn(prefab, chance, p);
            if (spawnParticles) SpawnParticles(p);
            return true;
        }
        return false;
    }

    public bool SpawnInAir(GameObject prefab, int chance, bool spawnParticles = false)
    {
        if (Like(chance))
        {
            // Air and wall placement take the returned point with no sentinel check.
            Vector2 p = lc.RandomAirPosition();
            Spawn(prefab, chance, p);
            if (spawnParticles) SpawnParticles(p);
            return true;
        }
        return false;
    }

    public bool SpawnOnWall(GameObject prefab, int chance, bool spawnParticles = false)
    {
        if (Like(chance))
        {
            Vector2 p = lc.RandomWallPosition();
            Spawn(prefab, chance, p);
            if (spawnParticles) SpawnParticles(p);
            return true;
        }
        return false;
    }

    void SpawnParticles(Vector2 p)
    {
    }

    /// <summary>
    /// Random.Range over ints excludes 100, giving 0 to 99. So c of 30 succeeds 30% of the time, 0
    /// or less never, and 100 or more always.
    /// </summary>
    public bool Like(int c)
    {
        return (Random.Range(0, 100) < c);
    }

    void Spawn(GameObject p, int c, Vector2 pos)
    {
        GameObject spawn = Instantiate(p, pos, Quaternion.identity) as GameObject;
    }

    public void LoadMusic(int index)
    {
    }

    public void LoadTiles()
    {
        // FindObjectsOfType gives no set order, so the order of list entries and cursor steps
        // follows whatever order it returns.
        EditorTile[] tiles = FindObjectsOfType<EditorTile>();
        Vector2 start = Vector2.zero;
        Vector2 end = Vector2.zero;
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i].startposition)
            {
                start = tiles[i].position;
                startpositions.Add(start);
            }

            if (tiles[i].endposition)
            {
                end = tiles[i].position;
                endpositions.Add(end);
            }

            if (tiles[i].important)
            {
                importantpositions.Add(tiles[i].position);
            }

            if (tiles[i].takeStep)
            {
                // Moves the chunk cursor to the tile's grid cell, then takes one step in +x from
                // it.
                lc.StepTo(tiles[i].x, tiles[i].y);
                lc.Step(1, 0);
            }

            // Marks each tile as consumed, whatever its flags.
            tiles[i].WasUsed();
        }
    }

    public void LoadLevelFromTiles()
    {
        EditorTile[] tiles = FindObjectsOfType<EditorTile>();
        Vector2 start = Vector2.zero;
        Vector2 end = Vector2.zero;
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i].startposition)
            {
                start = tiles[i].position;
                startpositions.Add(start);
            }
                
            if (tiles[i].endposition)
            {
                end = tiles[i].position;
                endpositions.Add(end);
            }
            if (tiles[i].takeStep)
            {
                lc.StepTo(tiles[i].x, tiles[i].y);
                lc.Step(1, 0);
            }

            tiles[i].WasUsed();
        }
        // Generates after all steps are applied. The exit and entry then use the last start and
        // end tiles met, or the origin if none was flagged.
        lc.GenerateLevel();
        dress.SpawnEndDoor(end);
        dress.SpawnButthole(start);
    }
}
