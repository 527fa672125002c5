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

    /// <summary>A ground of 43 tiles with a bump, walled at both ends; the doors stand at either end,
    /// the start on the walker's first block and the exit on the ground's top (row 1).</summary>
    static void FartWorldIntroScene()
    {
        Level(LevelSettings.TileSet.Poop);
        GameObject tiles = Obj("Tiles");
        TileRow(tiles, -2, 40, 0);
        TileRow(tiles, 12, 16, 1);
        TileColumn(tiles, -2, 1, 6);
        TileColumn(tiles, 40, 1, 6);
        Marker(tiles, 1, 2, start: true);
        Marker(tiles, 38, 1, start: false);
        Generator(inverse: true).With<LevelGenHelper>().With<FartWorldIntro>();
    }

    /// <summary>A long ground among FartWorld's own rows of blocks (x -4..63, y 8..22) and islands
    /// (x 14..46, y 4..36), walled at both ends above the blocks. FartWorld raises the camera's
    /// floor 13 above the lowest cell, and the player's physics stop off screen, so the ground is
    /// 12 rows thick: its top (y 12) is in view and the islands at y 14 float over it.</summary>
    static void FartWorldScene()
    {
        Level(LevelSettings.TileSet.Poop);
        GameObject tiles = Obj("Tiles");
        for (int y = 0; y < 12; y++) TileRow(tiles, -12, 62, y);
        TileColumn(tiles, -12, 12, 26);
        TileColumn(tiles, 62, 12, 26);
        Marker(tiles, -8, 13, start: true);
        Marker(tiles, 58, 12, start: false);
        Generator(inverse: true).With<LevelGenHelper>().With<FartWorld>();
    }

    /// <summary>A ground with room at (20, 2) to (31, 2) for the merchant's tables, walled at both ends.</summary>
    static void FartWorldCorridorScene()
    {
        Level(LevelSettings.TileSet.Poop);
        GameObject tiles = Obj("Tiles");
        TileRow(tiles, -2, 44, 0);
        TileColumn(tiles, -2, 1, 6);
        TileColumn(tiles, 44, 1, 6);
        Marker(tiles, 2, 2, start: true);
        Marker(tiles, 42, 1, start: false);
        Generator(inverse: true).With<LevelGenHelper>().With<FartWorldCorridor>();
    }

    /// <summary>Editor tiles from x0 to x1 at row y: LevelGenHelper walks one cell at each. EditorTile
    /// colours its SpriteRenderer each frame.</summary>
    static void TileRow(GameObject tiles, int x0, int x1, int y)
    {
        for (int x = x0; x <= x1; x++) Obj("tile", tiles).At(x, y).With<SpriteRenderer>().With<EditorTile>();
    }

    /// <summary>Editor tiles at x from row y0 to row y1: a wall that closes a layout's end. A tile
    /// at (x, y) makes solid ground from x to x + 2 and y - 1 to y + 1.</summary>
    static void TileColumn(GameObject tiles, int x, int y0, int y1)
    {
        for (int y = y0; y <= y1; y++) TileRow(tiles, x, x, y);
    }

    /// <summary>A start or end tile: a place for a door, not a step. The snake stands where the
    /// player walks: an end door on the ground's top row swallows a player walking into it.</summary>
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
