using UnityEngine;
using static Table;

/// <summary>
/// The boss scenes: CaveBoss, RobotBoss, DownWorldBoss and DeathBoss, the four boss names of
/// CurrentLevelCounter's chain (and LevelLoaderLevel's Tab+1-4). Each is the shared level objects,
/// then the generator components and the level script on the level object.
/// </summary>
public static partial class Scenes
{
    static partial void AddBosses()
    {
        table["CaveBoss"] = CaveBossScene;
        table["RobotBoss"] = RobotBossScene;
        table["DownWorldBoss"] = DownWorldBossScene;
        table["DeathBoss"] = DeathBossScene;
    }

    /// <summary>The generator, on the level object that Dressing() made (the level scripts fetch
    /// its DressingSpawner with GetComponent): LevelChunks reads the WalkerGenerator, whose loot
    /// pass reads the RoomDecorator, here a boss room's (no loot).</summary>
    static GameObject BossArena(bool spawningRoom = true, bool inverse = false)
    {
        return UnityEngine.Object.FindObjectOfType<DressingSpawner>().gameObject
            .With<WalkerGenerator>(w => { w.createSpawningRoom = spawningRoom; w.inverseWorld = inverse; })
            .With<LevelChunks>()
            .With<RoomDecorator>(r => r.bossRoom = true);
    }

    /// <summary>CaveBossLevel spawns GAMEDIFFICULTY cave bosses; as they die it adds enemies to
    /// EnemySpawnBrain's lists (empty at first), which the spawner's snake would bring in.</summary>
    static void CaveBossScene()
    {
        Level();
        // Carved from the origin with no spawning room: CaveBossLevel marks cells (0..2, h-2..h) of
        // its room enemy-free, which a spawning room would leave uncarved (EnemyFree throws).
        BossArena(spawningRoom: false)
            .With<EnemySpawnBrain>(e => e.snakeSpawnerPrefab = Prefabs.snakeSpawner)
            .With<CaveBossLevel>(c => c.bossprefab = Prefabs.caveBoss);
    }

    /// <summary>RobotBossLevel carves a solid 80-wide slab with floating towers above, so the world is
    /// inverse (carved cells are solid): its doors stand at y 7, the king keeps above y 8 (groundline
    /// 6) and the camera's floor is raised to 8, all above the slab's top at y 6. The king stands in
    /// the scene, as RobotBossLevel finds it in its Start.</summary>
    static void RobotBossScene()
    {
        Level(LevelSettings.TileSet.Sopp);
        BossArena(spawningRoom: false, inverse: true).With<RobotBossLevel>();
        // Midway between the butthole (x 0) and the door (x 70); free choice.
        RobotKingObjects(40f, 8.5f);
    }

    /// <summary>The king and the carcass that replaces it. Shape and sizes are free choices: legs
    /// reach 1 down to the slab (RobotKingWalking keeps their rays 1-1.75 from the ground), six
    /// hatches round the body, four of them over cracks (the king's health is one per crack), the
    /// push points by the legs. Hatches and the body hitbox are on the Enemy layer for bullets.</summary>
    static void RobotKingObjects(float x, float y)
    {
        const string sheet = "bigsprites6";

        // The carcass waits, kinematic, out of the arena until RobotKing.Explode activates it at
        // the king's pose; its box lands it on the slab.
        GameObject carcass = Obj("RobotKingCarcass").At(x, y - 100f)
            .With<Rigidbody2D>(r => r.isKinematic = true)
            .With<BoxCollider2D>(b => { b.offset = new Vector2(0f, 1f); b.size = new Vector2(4f, 3f); })
            .With<IndependentFlickerColor>(f => f.myColor = FlickeringColor.GameColors.ENEMY);
        IndependentFlickerColor carcassFlicker = carcass.Get<IndependentFlickerColor>();
        Obj("body", carcass).At(0f, 1f).With<AnimationBrain>(a => a.spritesheet = sheet)
            .With<RobotKingSprite>(s => { s.flicker = carcassFlicker; s.startFrame = 0; });
        Obj("head", carcass).At(0f, 2.5f).With<AnimationBrain>(a => a.spritesheet = sheet)
            .With<RobotKingSprite>(s => { s.flicker = carcassFlicker; s.startFrame = 6; });
        carcass.With<RobotKingCarcass>(c =>
        {
            c.pushpos1 = Obj("pushpos1", carcass).At(-1.5f, 0f).transform;
            c.pushpos2 = Obj("pushpos2", carcass).At(1.5f, 0f).transform;
        });

        // The king dies by exploding and swapping in its carcass, so LifeShit must not destroy it.
        GameObject king = Obj("RobotKing").At(x, y)
            .With<IndependentFlickerColor>(f => f.myColor = FlickeringColor.GameColors.ENEMY)
            .With<LifeShit>(l => { l.health = 4; l.destroyondeath = false; });
        IndependentFlickerColor flicker = king.Get<IndependentFlickerColor>();

        RobotKingWalking walking = king.With<RobotKingWalking>(w => w.groundLayer = LayerMask.GetMask("Ground")).Get<RobotKingWalking>();
        walking.legs.Add(Obj("leg", king).At(-2.5f, -1f).With<AnimationBrain>(a => a.spritesheet = sheet).Get<AnimationBrain>());
        walking.legs.Add(Obj("leg", king).At(-1f, -1f).With<AnimationBrain>(a => a.spritesheet = sheet).Get<AnimationBrain>());
        walking.legs.Add(Obj("leg", king).At(1f, -1f).With<AnimationBrain>(a => a.spritesheet = sheet).Get<AnimationBrain>());
        walking.legs.Add(Obj("leg", king).At(2.5f, -1f).With<AnimationBrain>(a => a.spritesheet = sheet).Get<AnimationBrain>());

        Obj("body", king).At(0f, 0.5f).With<AnimationBrain>(a => a.spritesheet = sheet)
            .With<RobotKingSprite>(s => { s.flicker = flicker; s.startFrame = 0; });
        Obj("head", king).At(0f, 2.5f).With<AnimationBrain>(a => a.spritesheet = sheet)
            .With<RobotKingSprite>(s => { s.flicker = flicker; s.startFrame = 6; });
        Obj("hitbox", king).At(0f, 0.5f).OnLayer("Enemy")
            .With<BoxCollider2D>(b => { b.isTrigger = true; b.size = new Vector2(4f, 3f); })
            .With<RobotKingHitbox>();

        KingHatch(king, flicker, -2.2f, -0.5f, KingCrack(king, -2.2f, -0.5f));
        KingHatch(king, flicker, 2.2f, -0.5f, KingCrack(king, 2.2f, -0.5f));
        KingHatch(king, flicker, -2.2f, 1f, KingCrack(king, -2.2f, 1f));
        KingHatch(king, flicker, 2.2f, 1f, KingCrack(king, 2.2f, 1f));
        KingHatch(king, flicker, -1f, 2.2f, null);
        KingHatch(king, flicker, 1f, 2.2f, null);

        king.With<RobotKing>(k =>
        {
            k.carcass = carcass.Get<RobotKingCarcass>();
            k.flicker = flicker;
            k.pushPos1 = Obj("pushpos1", king).At(-1.5f, -2f).transform;
            k.pushPos2 = Obj("pushpos2", king).At(1.5f, -2f).transform;
        });
    }

    /// <summary>A hatch on the king's body: it hangs kinematic (PhysicsObject) until popped off,
    /// and is not destroyed when its LifeShit dies, as PopOff throws it away. A covering hatch has
    /// its crack under it.</summary>
    static void KingHatch(GameObject king, IndependentFlickerColor flicker, float x, float y, RobotKingCrack crack)
    {
        Obj("hatch", king).At(x, y).OnLayer("Enemy")
            .With<AnimationBrain>(a => a.spritesheet = "bigsprites6")
            .With<LightCreator>()
            .With<PhysicsObject>(p => { p.kinematic = true; p.radius = 0.4f; })
            .With<LifeShit>(l => l.destroyondeath = false)
            .With<RobotKingSprite>(s => { s.flicker = flicker; s.startFrame = 12; })
            .With<RobotKingHatch>(h => h.underMyCover = crack);
    }

    static RobotKingCrack KingCrack(GameObject king, float x, float y)
    {
        return Obj("crack", king).At(x, y).With<RobotKingCrack>().Get<RobotKingCrack>();
    }

    /// <summary>DownWorldBoss builds the chase through LevelGenHelper and collects the chaser snakes
    /// in its Start, so they stand in the scene, behind the start, until the player passes the
    /// chase edge.</summary>
    static void DownWorldBossScene()
    {
        Level(LevelSettings.TileSet.Downs);
        BossArena().With<LevelGenHelper>().With<DownWorldBoss>();
        // The worm boss's ambience follows the snake nearest the player until all are destroyed.
        Obj("SnakeBossAmbience").With<SnakeBossAmbience>();
        // Three snakes ("several", as ChaserSnake's spreading says) off screen behind the start;
        // count and places are free choices.
        ChaserSnakeObject(-16f, 8f);
        ChaserSnakeObject(-20f, 4f);
        ChaserSnakeObject(-24f, 12f);
    }

    /// <summary>A chaser snake: its head flies through the level (a weightless trigger body) and
    /// its chain root, detached in Awake, grows the 25 links. Health is LifeShit's default; sheet
    /// and radius are free choices.</summary>
    static void ChaserSnakeObject(float x, float y)
    {
        GameObject snake = Obj("ChaserSnake").At(x, y).Tagged("Enemy").OnLayer("Enemy")
            .With<FlickeringColor>(f => f.myColor = FlickeringColor.GameColors.ENEMY)
            .With<AnimationBrain>(a => a.spritesheet = "bigsprites2")
            .With<PhysicsObject>(p => { p.weight = 0f; p.isTrigger = true; p.radius = 0.5f; })
            .With<LifeShit>()
            .With<EnemyBrain>();
        GameObject chain = Obj("chain", snake).With<DChain>();
        Obj("sprite", chain).With<AnimationBrain>(a => a.spritesheet = "bigsprites2");
        snake.With<ChaserSnake>(c => c.chainRoot = chain.Get<DChain>());
    }

    /// <summary>DeathBossLevel climbs a 120-wide stage and spawns Death's head at x 30 and its
    /// carcass far off at x 1000; the HUD's ScoreDisplayBehaviour (Level) holds the carcass's
    /// level load until the score has counted up.</summary>
    static void DeathBossScene()
    {
        Level();
        BossArena().With<DeathBossLevel>(d => { d.head = Prefabs.deathBossHead; d.carcass = Prefabs.deathBossCarcass; });
    }

}

/// <summary>
/// The boss prefabs (the cave boss, Death's head with its feathers, Death's carcass) and the
/// cutscenes queued through IntroLoaderBrain. The robot king and the chaser snakes are scene
/// objects, above: no script instantiates them.
/// </summary>
public static partial class Prefabs
{
    public static GameObject caveBoss, deathBossHead, deathFeather, deathBossCarcass;

    /// <summary>The cutscenes IntroLoaderBrain.SetIntro queues for the next scene:
    /// SallyTreeMeetingBrain.introPrefab gets sallyCutscene, LastScoreScreen.creditsIntro gets
    /// creditsCutscene.</summary>
    public static GameObject sallyCutscene, creditsCutscene;

    /// <summary>Sets a field as the inspector does, also a [SerializeField] private one.</summary>
    static void InspectorField(Component c, string field, object value)
    {
        c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.NonPublic).SetValue(c, value);
    }

    /// <summary>Death's skull and its two eyes, on the head and again on the carcass.</summary>
    static AnimationBrain DeathFace(GameObject parent, out AnimationBrain[] eyes)
    {
        AnimationBrain skull = Obj("skull", parent).With<AnimationBrain>(a => a.spritesheet = "bigsprites5").Get<AnimationBrain>();
        eyes = new[]
        {
            Obj("eye", parent).At(-0.6f, 0.3f).With<AnimationBrain>(a => a.spritesheet = "bigsprites5").Get<AnimationBrain>(),
            Obj("eye", parent).At(0.6f, 0.3f).With<AnimationBrain>(a => a.spritesheet = "bigsprites5").Get<AnimationBrain>(),
        };
        return skull;
    }

    /// <summary>A plain square outline for the big boss's PolygonCollider2D (an empty one has no shape).</summary>
    static Vector2[] BossSquare(float half)
    {
        return new[] { new Vector2(-half, -half), new Vector2(half, -half), new Vector2(half, half), new Vector2(-half, half) };
    }

    /// <summary>A cutscene: CutsceneManager (IntroLoaderBrain reads it off the copy) with its
    /// background renderer and three CutsceneImage children (images draw over the background by
    /// their sorting order). Its sound must be named: skipping plays through the SoundEffectsBank
    /// that only a named sound creates. Sound names, orders and places are free choices.</summary>
    static GameObject Cutscene(string name, string sound, bool sally)
    {
        GameObject root = Obj(name);
        SpriteRenderer background = Obj("background", root).With<SpriteRenderer>(r => r.sortingOrder = 1000).Get<SpriteRenderer>();
        Obj("image", root).At(-3f, 0f).With<SpriteRenderer>(r => r.sortingOrder = 1).With<CutsceneImage>();
        Obj("image", root).At(0f, 0.5f).With<SpriteRenderer>(r => r.sortingOrder = 2).With<CutsceneImage>();
        Obj("image", root).At(3f, 0f).With<SpriteRenderer>(r => r.sortingOrder = 3).With<CutsceneImage>();
        return root.With<CutsceneManager>(c => { c.background = background; c.sfxname = sound; c.sallyCutscene = sally; });
    }

    static partial void BuildBosses()
    {
        sallyCutscene = Cutscene("sallycutscene", "sally cutscene", true);
        creditsCutscene = Cutscene("creditscutscene", "credits cutscene", false);

        // Flies (weight 0) by setting its velocity; health is LifeShit's default. Sheet and radius:
        // free choices.
        caveBoss = Obj("caveboss").Tagged("Enemy").OnLayer("Enemy")
            .With<FlickeringColor>(f => f.myColor = FlickeringColor.GameColors.ENEMY)
            .With<AnimationBrain>(a => a.spritesheet = "bigsprites")
            .With<PhysicsObject>(p => { p.weight = 0f; p.radius = 0.5f; })
            .With<LifeShit>()
            .With<EnemyBrain>()
            .With<CaveBoss>();

        // Death's feathers: a pool of 25 the head makes once and reuses, so a shot feather is not
        // destroyed (Deactivate revives it). They fly (weight 0); DeathFeather makes the body a
        // trigger. Sheet: free choice.
        deathFeather = Obj("deathfeather").Tagged("Enemy").OnLayer("Enemy")
            .With<FlickeringColor>(f => f.myColor = FlickeringColor.GameColors.ENEMY)
            .With<AnimationBrain>(a => a.spritesheet = "bigsprites5")
            .With<PhysicsObject>(p => p.weight = 0f)
            .With<LifeShit>(l => l.destroyondeath = false)
            .With<EnemyBrain>()
            .With<DeathFeather>();

        // Death's head: the weightless body on the root (the head moves it by velocity and
        // destroys it on death), the head's scripts on a child with the skull, two eyes and the
        // big hitbox (Enemy layer for bullets, BigBossHitbox tags it). Health, sizes and places
        // are free choices.
        deathBossHead = Obj("deathboss").With<Rigidbody2D>(r => r.gravityScale = 0f);
        GameObject head = Obj("head", deathBossHead);
        AnimationBrain skull = DeathFace(head, out AnimationBrain[] eyes);
        Obj("hitbox", head).OnLayer("Enemy")
            .With<PolygonCollider2D>(c => { c.isTrigger = true; c.SetPath(0, BossSquare(2f)); })
            .With<BigBossHitbox>();
        head.With<DeathBossHealth>(h => InspectorField(h, "health", 20))
            .With<DeathBossHead>(h => { InspectorField(h, "skull", skull); h.eyes = eyes; h.featherPrefab = deathFeather; })
            .With<DeathBossHeadAttacks>()
            .With<DeathBossAnimations>();

        // Death's carcass waits far off, weightless and a trigger, until the head's death brings it
        // in; then it hovers, falls (StartFalling makes its outline solid) and loads SpaceSally.
        deathBossCarcass = Obj("deathcarcass").With<Rigidbody2D>(r => r.gravityScale = 0f);
        GameObject carcass = Obj("carcass", deathBossCarcass);
        AnimationBrain carcassSkull = DeathFace(carcass, out AnimationBrain[] carcassEyes);
        Obj("hitbox", carcass).With<PolygonCollider2D>(c => { c.isTrigger = true; c.SetPath(0, BossSquare(2f)); });
        Transform pushPos = Obj("pushpos", carcass).transform;
        carcass.With<DeathBossCarcass>(d =>
        {
            d.pushPos = pushPos;
            InspectorField(d, "head", carcassSkull);
            InspectorField(d, "eyes", carcassEyes);
        });
    }
}
