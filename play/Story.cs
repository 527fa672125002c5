using UnityEngine;
using UnityEngine.UI;
using static Table;

/// <summary>
/// The story's scenes: the Sally scenes (FriendLand and its meeting brains), DeadLand and the
/// merchant's limbo, the intro, the last score screen, and the small test and showcase levels.
/// Every level script, LevelGenHelper and RoomDecorator here finds the DressingSpawner with
/// GetComponent, so they go on the level object Dressing() made. Tile sets are free choices
/// where the scripts set none.
/// </summary>
public static partial class Scenes
{
    static partial void AddStory()
    {
        table["IntroSally"] = IntroSallyScene;
        table["MeetingSally"] = MeetingSallyScene;
        table["CaveSally"] = CaveSallyScene;
        table["RobotSally"] = RobotSallyScene;
        table["DownSally"] = DownSallyScene;
        table["SpaceSally"] = SpaceSallyScene;
        table["DeadLand"] = DeadLandScene;
        table["LimboMerchant"] = LimboMerchantScene;
        // IntroDropLevel walks on to "Intro", IntroLevel's scene; no script names the drop's own
        // scene, so its name is a free choice.
        table["IntroDrop"] = IntroDropScene;
        table["Intro"] = IntroScene;
        table["LastScoreScreen"] = LastScoreScreenScene;
        table["LogoScene"] = LogoShowcaseScene;
        table["ItemRoom"] = ItemRoomScene;
        table["DevLevel"] = DevLevelScene;
        table["Hellven"] = HellvenScene;
        table["Swamps"] = SwampsScene;
        // No script loads these by name: they go by their level script's name.
        table["GhostLevel"] = GhostLevelScene;
        table["PipeDreamLevel"] = PipeDreamLevelScene;
        table["FloorIsLava"] = FloorIsLavaScene;
        table["SnakeLair"] = SnakeLairScene;
        table["SallysButtRoom"] = SallysButtRoomScene;
        table["TutorialLevel"] = TutorialLevelScene;
        table["ChickenLegsIntro"] = ChickenLegsIntroScene;
        table["ZerdLand"] = ZerdLandScene;
        table["WaterWorld"] = WaterWorldScene;
    }

    /// <summary>The walker generator a level script drives: LevelChunks over WalkerGenerator, and
    /// the RoomDecorator that GenerateLevel calls.</summary>
    static GameObject StoryGenerator()
    {
        return level.With<WalkerGenerator>().With<LevelChunks>().With<RoomDecorator>();
    }

    /// <summary>FriendLand draws its hills with the LevelBuilder. The builder also takes input, as
    /// its default has it: a mouse drag or f presses add ground; its cursor marks where a drag began.</summary>
    static GameObject StoryLevelBuilder()
    {
        Level();
        GameObject cursor = Obj("cursor", level);
        return level.With<LevelBuilder>(b => b.cursor = cursor);
    }

    // ---- Sally ----

    /// <summary>The player drops in beside little Sally, picks runes among the flowers and walks on
    /// to MeetingSally; FriendLandIntro has Sally comment on the runes.</summary>
    static void IntroSallyScene()
    {
        StoryLevelBuilder()
            .With<FriendLand>(f => { f.levelType = FriendLand.LevelType.Intro; f.sallyLittle = Prefabs.sallyLittle; })
            .With<FriendLandIntro>();
    }

    /// <summary>Sally's tree holds a head; holding a head for 5 s starts the game with the Sally
    /// intro cutscene, and walking past the slope goes to DeadLand. FriendLandIntro has Sally point
    /// at the head.</summary>
    static void MeetingSallyScene()
    {
        StoryLevelBuilder()
            .With<FriendLand>(f => { f.levelType = FriendLand.LevelType.Meeting; f.sallyLittle = Prefabs.sallyLittle; })
            .With<FriendLandIntro>();
        Obj("SallyTreeMeeting").With<SallyTreeMeetingBrain>(s => s.introPrefab = Prefabs.sallyCutscene);
        // One head hangs from the last branch: the first unlocked head (a fresh save has only the
        // skull).
        StoryDeathTree("SallyTree", -6f, 0f, new[] { 0, 1, 1, 2 }, new[] { 1.57f, 1.2f, 2.1f, 0.6f }, new[] { 1f, 1f, 1f, 1f }, 3);
    }

    static void CaveSallyScene()
    {
        StoryLevelBuilder().With<FriendLand>(f => { f.levelType = FriendLand.LevelType.Cave; f.sally = Prefabs.sally; });
    }

    static void RobotSallyScene()
    {
        StoryLevelBuilder().With<FriendLand>(f => { f.levelType = FriendLand.LevelType.Robot; f.sallyhurt = Prefabs.sallyHurt; });
    }

    /// <summary>Death waits at Sally's grave; when it catches the player the next level loads.</summary>
    static void DownSallyScene()
    {
        StoryLevelBuilder().With<FriendLand>(f => { f.levelType = FriendLand.LevelType.Down; f.death = Prefabs.sallyDeath; });
    }

    /// <summary>After Death's end: the big skull grabs the player, the tree's feathers chase it, and
    /// when all have reached it LastScoreScreen loads. Feathers grow from limbs past index 10.</summary>
    static void SpaceSallyScene()
    {
        StoryLevelBuilder().With<FriendLand>(f => f.levelType = FriendLand.LevelType.Space);
        StoryDeathTree("SpaceTree", 40f, 9f, deathTreeParents, deathTreeAngles, deathTreeLengths);
        StoryBigSkull(32f, 9f);
        // After the tree: its Start counts the limbs the tree's Start has built.
        Obj("SpaceSallyTree").With<SpaceSallyTreeBrain>();
    }

    /// <summary>The blueprint of Death's tree (DeathTreeBase.bp_*): a trunk of three, then
    /// branches; entry k becomes limb k+1 (limb 0 is the root), so parents index limbs. The shape
    /// is a free choice; its seven leaves carry the heads in DeadLand.</summary>
    static readonly int[] deathTreeParents = { 0, 1, 2, 3, 3, 4, 5, 4, 5, 6, 7, 8, 9, 6, 7, 10 };
    static readonly float[] deathTreeAngles = { 1.57f, 1.5f, 1.65f, 2.3f, 0.9f, 2.7f, 0.5f, 1.9f, 1.3f, 3f, 0.2f, 1.7f, 1.1f, 2.2f, 0.9f, 2.5f };
    static readonly float[] deathTreeLengths = { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 0.8f, 0.8f, 0.8f, 0.8f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f };
    static readonly int[] deathTreeHeads = { 10, 11, 12, 13, 14, 15, 8 };

    /// <summary>A DeathTreeBase: its SCON gives the limbs their colour, and it rebuilds its limbs
    /// from the blueprint in Start.</summary>
    static GameObject StoryDeathTree(string name, float x, float y, int[] parents, float[] angles, float[] lengths, params int[] heads)
    {
        return Obj(name).At(x, y).With<FlickeringColor>().With<AnimationBrain>(a => a.spritesheet = "deathtree").With<DeathTreeBase>(t =>
        {
            t.limb_prefab = Prefabs.deathTreeLimb;
            t.bp_parents.AddRange(parents);
            t.bp_angles.AddRange(angles);
            t.bp_lengths.AddRange(lengths);
            t.bp_heads.AddRange(heads);
        });
    }

    /// <summary>The big skull: a head item that grabs the player; its collider child follows the
    /// sprite's size.</summary>
    static void StoryBigSkull(float x, float y)
    {
        GameObject skull = Obj("bigskullhead").At(x, y).OnLayer("Pickup")
            .With<FlickeringColor>()
            .With<AnimationBrain>(a => a.spritesheet = "bigskull")
            .With<LightCreator>()
            .With<PhysicsObject>()
            .With<CarryItem>()
            .With<LifeShit>()
            .With<PlayerHead>(h => h.mType = PlayerHead.HeadType.skull)
            .With<BigSkullHead>();
        Obj("collider", skull).OnLayer("Pickup").With<PolygonCollider2D>();
    }

    // ---- Death ----

    /// <summary>The player drops into Death's room: Death carries a head from its tree to the
    /// player (DeathTreeger starts the choice), the gramophone plays, and the Cave snake starts a
    /// new game. DeadLand.gunAltar_prefab is never read (it uses the spawner's altar).</summary>
    static void DeadLandScene()
    {
        Level(LevelSettings.TileSet.Bones);
        // DeadLand brings its own loot, and its Update takes every rack's item for a backpack, so
        // the generator decorates nothing (a RoomDecorator would add head tombs).
        level.With<WalkerGenerator>(w => w.spawnLoot = false).With<LevelChunks>()
            .With<DeadLand>(d => d.bprack_prefab = Prefabs.deadLandRack);
        StoryDeathTree("DeathTree", 8f, -20f, deathTreeParents, deathTreeAngles, deathTreeLengths, deathTreeHeads);
        // Death flies (no gravity) and is never hit (no collider).
        GameObject death = Obj("Death").At(5f, -17f)
            .With<FlickeringColor>()
            .With<AnimationBrain>(a => a.spritesheet = "death")
            .With<Rigidbody2D>(b => b.gravityScale = 0f)
            .With<LifeShit>()
            .With<Death>()
            .With<DeathHeadPicking>()
            .With<DeathSpeak>();
        Obj("DeathTreeger").At(4f, -20f).With<DeathTreeger>(t => t.picker = death.Get<DeathHeadPicking>());
        // The gramophone stands (the player's weight, a free choice) and can be shot (Enemy layer):
        // it explodes and angers Death.
        Obj("grammophone").At(-2f, -20f).OnLayer("Enemy")
            .With<CircleCollider2D>(c => c.radius = 0.4f)
            .With<FlickeringColor>()
            .With<AnimationBrain>(a => a.spritesheet = "sprites")
            .With<PlatformerBrain>(p => p.weight = 3f)
            .With<LifeShit>()
            .With<DeathGrammo>(g => g.altarLayer = LayerMask.GetMask("Altar"));
    }

    /// <summary>A short corridor with the merchant's hangout; its door keeps the difficulty.</summary>
    static void LimboMerchantScene()
    {
        Level(LevelSettings.TileSet.Bones);
        StoryGenerator().With<DeathMerchantLevel>();
    }

    // ---- the intro ----

    /// <summary>The player lies wrecked among stars until little Sally (who must be in the scene)
    /// kisses it up.</summary>
    static void IntroDropScene()
    {
        Level();
        StoryGenerator().With<LevelGenHelper>().With<IntroDropLevel>();
        Object.Instantiate(Prefabs.sallyLittle, new Vector3(20f, 14f), Quaternion.identity);
    }

    /// <summary>The flower field and the skull's gravestone; past the end the logo drops in and a
    /// key goes to DeadLand. The logo waits below the screen until then.</summary>
    static void IntroScene()
    {
        Level();
        LogoContainer logo = Logo(0.5f, -0.5f).Get<LogoContainer>();
        StoryGenerator().With<LevelGenHelper>().With<IntroLevel>(i => i.cinLogo = logo);
        Object.Instantiate(Prefabs.sallyLittle, new Vector3(5f, 10f), Quaternion.identity);
    }

    /// <summary>After SpaceSally: one room, then the score menu as the last score, and the credits
    /// intro for the next load.</summary>
    static void LastScoreScreenScene()
    {
        Level();
        StoryGenerator().With<LevelGenHelper>().With<LastScoreScreen>(l => l.creditsIntro = Prefabs.creditsCutscene);
    }

    /// <summary>Logo footage: number keys pick the logos, whose names the keys y/u/i/o match.</summary>
    static void LogoShowcaseScene()
    {
        Camera();
        Settings();
        Music();
        State(spawnPlayer: false);
        GameObject canvas = Canvas();
        Text explain = Ui("explain", canvas).With<Text>(t => t.text = "5: next logo, 6: all, y/u/i/o: takes, q/e: zoom, 1: hide this").Get<Text>();
        StoryLogo("gonner logo", 0.5f, 0.6f);
        StoryLogo("press start", 0.5f, 0.3f);
        StoryLogo("out in oct", 0.5f, 0.2f);
        StoryLogo("preorder now", 0.5f, 0.1f);
        Obj("LogoScene").With<LogoSceneBehaviour>(l => l.explainText = explain);
    }

    /// <summary>A logo: a skull and two letters that shake with its sound.</summary>
    static void StoryLogo(string name, float x, float y)
    {
        GameObject logo = Logo(x, y);
        logo.name = name;
        Obj("skull", logo).With<SpriteRenderer>().With<IndependentFlickerColor>().With<LogoLetter>(l => l.skull = true);
        Obj("letter", logo).At(0.6f, 0f).With<SpriteRenderer>().With<IndependentFlickerColor>().With<LogoLetter>(l => l.letter = true);
        Obj("letter", logo).At(1.2f, 0f).With<SpriteRenderer>().With<IndependentFlickerColor>().With<LogoLetter>(l => l.letter = true);
    }

    // ---- small levels ----

    static void ItemRoomScene()
    {
        Level();
        StoryGenerator().With<ItemRoom>();
    }

    static void DevLevelScene()
    {
        Level();
        StoryGenerator().With<DevLevel>();
    }

    /// <summary>Hellven is always under water: one water trigger covers the level (its rooms reach
    /// from x -1 to 61 and y -1 to 59 over 300 seeds), with room to spare. Its colour is a free choice.</summary>
    static void HellvenScene()
    {
        Level(LevelSettings.TileSet.Hellven);
        WaterBody water = Obj("water").At(30f, 30f).Tagged("Water").OnLayer("Water").With<SpriteRenderer>()
            .With<BoxCollider2D>(b => { b.isTrigger = true; b.size = new Vector2(80f, 80f); })
            .With<WaterBody>(w => w.color = new Color(0.1f, 0.3f, 0.6f)).Get<WaterBody>();
        StoryGenerator().With<Hellven>(h => h.water = water);
    }

    /// <summary>Below the waterline the player swims; its height is a free choice.</summary>
    static void SwampsScene()
    {
        Level(LevelSettings.TileSet.Swamp);
        SpriteRenderer water = Obj("waterline").At(0f, -2f).With<SpriteRenderer>().Get<SpriteRenderer>();
        StoryGenerator().With<Swamps>(s => s.waterline = water);
    }

    static void GhostLevelScene()
    {
        Level();
        StoryGenerator().With<GhostLevel>();
    }

    static void PipeDreamLevelScene()
    {
        Level();
        StoryGenerator().With<PipeDreamLevel>();
    }

    static void FloorIsLavaScene()
    {
        Level();
        StoryGenerator().With<FloorIsLava>();
    }

    static void SnakeLairScene()
    {
        Level();
        StoryGenerator().With<SnakeLair>();
    }

    static void SallysButtRoomScene()
    {
        Level(LevelSettings.TileSet.Poop);
        StoryGenerator().With<SallysButtRoom>();
    }

    /// <summary>The tutorial spreads the skull head, the rifle and the backpack that lie in the scene,
    /// so the generator spawns no loot of its own; its input tips prompt the first shot and reload.</summary>
    static void TutorialLevelScene()
    {
        Level();
        StoryGenerator().With<TutorialLevel>().Get<WalkerGenerator>().spawnLoot = false;
        Obj("TutorialInputTips").With<TutorialInputTips>();
        Object.Instantiate(Prefabs.heads[1], new Vector3(2f, 2f), Quaternion.identity);
        Object.Instantiate(Prefabs.guns[0], new Vector3(2f, 2f), Quaternion.identity);
        Object.Instantiate(Prefabs.backpacks[0], new Vector3(2f, 2f), Quaternion.identity);
    }

    static void ChickenLegsIntroScene()
    {
        Level();
        StoryGenerator().With<ChickenLegsIntro>();
    }

    static void ZerdLandScene()
    {
        Level();
        StoryGenerator().With<ZerdLand>();
    }

    static void WaterWorldScene()
    {
        Level();
        StoryGenerator().With<WaterWorld>();
    }
}

/// <summary>The story's prefabs: Sally in her three forms, Death for Sally's grave, the limb of
/// Death's tree and DeadLand's backpack rack. The two cutscenes the story queues (the Sally intro
/// and the credits intro) are the boss table's sallyCutscene and creditsCutscene.</summary>
public static partial class Prefabs
{
    public static GameObject sally, sallyHurt, sallyLittle, sallyDeath, deathTreeLimb, deadLandRack;

    static partial void BuildStory()
    {
        // Sally's face: eyes and mouth follow WhaleFace's emotions, the rest are plates coloured
        // from her flicker. SallyMeetingBrain sits at her centre.
        sally = SallyWhale("sally");
        // Hurt Sally (RobotSally) is scarred; her brain picks the tired faces itself.
        sallyHurt = SallyWhale("sallyhurt");
        SallyPlate(sallyHurt, "scar", WhaleFacePlate.FacePartType.Scar, 0.8f, 0.9f);
        SallyPlate(sallyHurt, "zit", WhaleFacePlate.FacePartType.Zit, -0.9f, -0.5f);

        // Little Sally swims through the air (no gravity) after the player.
        sallyLittle = Sprite("sallyLittle", "sally").With<PhysicsObject>(p => p.weight = 0f).With<SallySmallBehaviour>();

        // Death at Sally's grave: it flies (no gravity); DeadSallyDeath is added when it spawns.
        sallyDeath = Sprite("death", "death").With<Rigidbody2D>(b => b.gravityScale = 0f).With<LifeShit>().With<Death>();

        // DeathTreeLimb's Awake reads the SCON that AnimationBrain's Awake makes.
        deathTreeLimb = Obj("limb").With<AnimationBrain>(a => a.spritesheet = "deathtree").With<DeathTreeLimb>();

        deadLandRack = Sprite("backpackrack", "sprites");
        GameObject rackPos = Obj("backpackpos", deadLandRack).At(0f, 1f);
        deadLandRack.With<BackpackRack>(b => b.backpackposTrans = rackPos.transform);
    }

    static GameObject SallyWhale(string name)
    {
        // The face is solid for SallyBall, which counts a hit on it; on TransparentFX, which meets
        // only the ball's layer, so the player walks through her for the hug.
        GameObject whale = Obj(name).OnLayer("TransparentFX")
            .With<CircleCollider2D>(c => { c.radius = 1.2f; c.offset = new Vector2(0f, 0.5f); })
            .With<IndependentFlickerColor>(f => f.myColor = FlickeringColor.GameColors.FRIEND)
            .With<WhaleFace>();
        SallyPlate(whale, "skin", WhaleFacePlate.FacePartType.Skin, 0f, 0f);
        Obj("filling", whale).With<SpriteRenderer>().With<WhaleFacePlate>(p => p.partType = WhaleFacePlate.FacePartType.Filling);
        SallyPlate(whale, "left eye", WhaleFacePlate.FacePartType.Eye, -0.6f, 0.4f, leftEye: true);
        SallyPlate(whale, "right eye", WhaleFacePlate.FacePartType.Eye, 0.6f, 0.4f);
        SallyPlate(whale, "mouth", WhaleFacePlate.FacePartType.Mouth, 0f, -0.5f);
        SallyPlate(whale, "left leg", WhaleFacePlate.FacePartType.Leg, -0.8f, -1.5f).With<WhaleLeg>();
        SallyPlate(whale, "right leg", WhaleFacePlate.FacePartType.Leg, 0.8f, -1.5f).With<WhaleLeg>();
        Obj("meeting", whale).With<SallyMeetingBrain>();
        return whale;
    }

    static GameObject SallyPlate(GameObject whale, string name, WhaleFacePlate.FacePartType type, float x, float y, bool leftEye = false)
    {
        return Obj(name, whale).At(x, y)
            .With<AnimationBrain>(a => a.spritesheet = "sally")
            .With<WhaleFacePlate>(p => { p.partType = type; p.leftEye = leftEye; });
    }
}
