using UnityEngine;
using static Table;

/// <summary>
/// The world chain's scenes (each world's intro, main level, corridor and special level) and the
/// level-select scenes. Every level script, LevelGenHelper and RoomDecorator finds the
/// DressingSpawner with GetComponent, so they all go on the level object that Level() made.
/// Tile sets: the scripts set none. LevelSettings says Hellven, Sopp, Poop and Downs come only
/// from a scene, so each world gets one (free choice by name: the robot world grows mushrooms).
/// Robot and fart worlds are built of solid blocks (Block, FartBlock, islands, fake platforms
/// over gaps), so their WalkerGenerator is an inverse world.
/// </summary>
public static partial class Scenes
{
    static partial void AddWorlds()
    {
        table["CaveIntro"] = CaveIntroScene;
        table["Cave"] = CaveScene;
        table["CaveCorridor"] = CaveCorridorScene;
        table["CaveSpecial"] = CaveSpecialScene;
        table["RobotLandsIntro"] = RobotLandsIntroScene;
        table["RobotLands"] = RobotLandsScene;
        table["RobotCorridor"] = RobotCorridorScene;
        table["RobotLandsSpecial"] = RobotLandsSpecialScene;
        table["DownWorldIntro"] = DownWorldIntroScene;
        table["DownWorld"] = DownWorldScene;
        table["DownWorldCorridor"] = DownWorldCorridorScene;
        table["DownWorldSpecial"] = DownWorldSpecialScene;
        table["FartWorldIntro"] = FartWorldIntroScene;
        table["FartWorld"] = FartWorldScene;
        table["FartWorldCorridor"] = FartWorldCorridorScene;
        table["LevelLoader"] = LevelLoaderScene;
        table["RandomLevelLoader"] = RandomLevelLoaderScene;
    }

    /// <summary>The generator a level script drives: LevelChunks over the WalkerGenerator, and
    /// the RoomDecorator that GenerateLevel calls.</summary>
    static GameObject Generator(bool inverse = false)
    {
        return level.With<WalkerGenerator>(w => w.inverseWorld = inverse).With<LevelChunks>().With<RoomDecorator>();
    }

    // ---- the cave ----

    static void CaveIntroScene()
    {
        Level();
        Generator().With<CaveIntro>();
    }

    static void CaveScene()
    {
        Level();
        Generator().With<LevelGenHelper>().With<Cave>();
    }

    static void CaveCorridorScene()
    {
        Level();
        // Corridor reads neither glyph_prefab nor introPrefab, so they stay empty.
        Generator().With<Corridor>();
    }

    /// <summary>Cave's special snake leads here: CaveSecret's three rooms of enemies, each paying
    /// out a gun or a head.</summary>
    static void CaveSpecialScene()
    {
        Level();
        Generator().With<CaveSecret>();
    }

    // ---- the robot lands ----

    static void RobotLandsIntroScene()
    {
        Level(LevelSettings.TileSet.Sopp);
        Generator(inverse: true).With<RobotLandsIntro>();
    }

    static void RobotLandsScene()
    {
        Level(LevelSettings.TileSet.Sopp);
        Generator(inverse: true).With<LevelGenHelper>().With<RobotLands>();
    }

    static void RobotCorridorScene()
    {
        Level(LevelSettings.TileSet.Sopp);
        // RobotCorridor never reads glyph_prefab, so it stays empty.
        Generator(inverse: true).With<RobotCorridor>();
    }

    static void RobotLandsSpecialScene()
    {
        Level(LevelSettings.TileSet.Sopp);
        Generator(inverse: true).With<RobotLandsSpecial>();
    }

    // ---- the down world ----

    static void DownWorldIntroScene()
    {
        Level(LevelSettings.TileSet.Downs);
        Generator().With<LevelGenHelper>().With<DownWorldIntro>();
    }

    static void DownWorldScene()
    {
        Level(LevelSettings.TileSet.Downs);
        Generator().With<LevelGenHelper>().With<DownWorld>();
    }

    static void DownWorldCorridorScene()
    {
        Level(LevelSettings.TileSet.Downs);
        Generator().With<DownWorldCorridor>();
    }

    static void DownWorldSpecialScene()
    {
        Level(LevelSettings.TileSet.Downs);
        Generator().With<DownWorldSpecial>();
    }

    // ---- the fart world: its levels start from editor tiles laid in the scene; the scripts give
    // only where the doors and the merchant stand, so the layouts are a free choice ----

    /// <summary>A ground of 43 tiles with a bump; the doors stand on it at either end.</summary>
    static void FartWorldIntroScene()
    {
        Level(LevelSettings.TileSet.Poop);
        GameObject tiles = Obj("Tiles");
        TileRow(tiles, -2, 40, 0);
        TileRow(tiles, 12, 16, 1);
        Marker(tiles, 1, 2, start: true);
        Marker(tiles, 38, 2, start: false);
        Generator(inverse: true).With<LevelGenHelper>().With<FartWorldIntro>();
    }

    /// <summary>A long ground under FartWorld's own rows of blocks (x -4..58, y 8..21) and islands.</summary>
    static void FartWorldScene()
    {
        Level(LevelSettings.TileSet.Poop);
        GameObject tiles = Obj("Tiles");
        TileRow(tiles, -12, 62, 0);
        Marker(tiles, -8, 2, start: true);
        Marker(tiles, 58, 2, start: false);
        Generator(inverse: true).With<LevelGenHelper>().With<FartWorld>();
    }

    /// <summary>A ground with room at (20, 2) to (31, 2) for the merchant's tables.</summary>
    static void FartWorldCorridorScene()
    {
        Level(LevelSettings.TileSet.Poop);
        GameObject tiles = Obj("Tiles");
        TileRow(tiles, -2, 44, 0);
        Marker(tiles, 2, 2, start: true);
        Marker(tiles, 42, 2, start: false);
        Generator(inverse: true).With<LevelGenHelper>().With<FartWorldCorridor>();
    }

    /// <summary>Editor tiles from x0 to x1 at row y: LevelGenHelper walks one cell at each. EditorTile
    /// colours its SpriteRenderer each frame.</summary>
    static void TileRow(GameObject tiles, int x0, int x1, int y)
    {
        for (int x = x0; x <= x1; x++) Obj("tile", tiles).At(x, y).With<SpriteRenderer>().With<EditorTile>();
    }

    /// <summary>A start or end tile: a place for a door, not a step.</summary>
    static void Marker(GameObject tiles, int x, int y, bool start)
    {
        Obj(start ? "start" : "end", tiles).At(x, y).With<SpriteRenderer>()
            .With<EditorTile>(t => { t.startposition = start; t.endposition = !start; t.takeStep = false; });
    }

    // ---- level select ----

    /// <summary>The test level: number keys load the worlds, bosses (Tab) and corridors (Z).</summary>
    static void LevelLoaderScene()
    {
        Level();
        Generator().With<LevelGenHelper>().With<LevelLoaderLevel>();
    }

    /// <summary>The showcase start: a level's shared objects (its StateSaver spawns the player
    /// that goes on to the world) and the script that starts a new game in a random world.</summary>
    static void RandomLevelLoaderScene()
    {
        Level();
        Obj("RandomLevelScene").With<RandomLevelScene>();
    }
}
