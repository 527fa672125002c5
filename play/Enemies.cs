using UnityEngine;
using static Table;

/// <summary>
/// The enemy prefabs: DressingSpawner's enemy fields and what the enemies spawn.
/// Shared choices, as the scripts give no values for them:
/// - health is LifeShit's default 3 throughout (the robots' smoking needs more than 1);
/// - the flyers and wall crawlers carry weight 0, since they hover or cling by setting their
///   velocity each frame; the walkers and bouncers keep PhysicsObject's default 3;
/// - FlyingEnemy.maxmovespeed is 6, the value FlyingBoxBot eases its own to;
/// - PlatformerBrain walkers get the player's drags, weight and jump, and movespeed 4, the speed
///   DevilRunner sets for walking;
/// - where a script names no sprite sheet, the sheet is a free choice among the sheets the scripts
///   load, picked so that the frames the script uses don't overlap another enemy's.
/// </summary>
public static partial class Prefabs
{
    public static GameObject goblin, mole, bat, dropper, ghost, slug, robotwalker, ballerbot, shootingturret, boxbot,
        bitefly, devilball, devilrunner, fish, fatbug, wallcanon, bopSkull;

    /// <summary>What the enemies instantiate: ShootingBehaviour's bullet, and the CaveBoss scene's
    /// EnemySpawnBrain snake (snakeSpawnerPrefab) with its body part.</summary>
    public static GameObject enemyBullet, snakeSpawner, snakeBody;

    /// <summary>An enemy's root: tagged and layered Enemy (bullets and the scripts' enemymask
    /// queries find it by its collider), coloured as an enemy. AnimationBrain's Awake makes the SCON
    /// child that EnemyBrain, LifeShit and the behaviours fetch, so it comes first.</summary>
    static GameObject EnemyRoot(string name, string sheet)
    {
        return Obj(name).Tagged("Enemy").OnLayer("Enemy")
            .With<FlickeringColor>(f => f.myColor = FlickeringColor.GameColors.ENEMY)
            .With<AnimationBrain>(a => a.spritesheet = sheet);
    }

    /// <summary>A weightless body, for the flyers and the wall crawlers: PhysicsObject builds its
    /// Rigidbody2D and CircleCollider2D.</summary>
    static GameObject Flyer(string name, string sheet)
    {
        return EnemyRoot(name, sheet).With<PhysicsObject>(p => p.weight = 0f);
    }

    /// <summary>A walking body: PlatformerBrain fetches its CircleCollider2D and adds the
    /// Rigidbody2D.</summary>
    static GameObject Walker(string name, string sheet)
    {
        return EnemyRoot(name, sheet)
            .With<CircleCollider2D>(c => c.radius = 0.25f)
            .With<PlatformerBrain>(p => { p.movespeed = 4f; p.grounddrag = 0.3f; p.airdrag = 0.15f; p.jumpheight = 10f; p.weight = 3f; });
    }

    /// <summary>A child hitbox: EnemyHitbox fetches its circle and makes it a trigger; the layer is
    /// the enemy's, as ShootingTurretHead gives its own hitbox.</summary>
    static GameObject Hitbox(GameObject parent, float radius, bool active, bool boppable)
    {
        return Obj("Hitbox", parent).OnLayer("Enemy")
            .With<CircleCollider2D>(c => { c.radius = radius; c.isTrigger = true; })
            .With<EnemyHitbox>(h => { h.isActive = active; h.boppable = boppable; });
    }

    static partial void BuildEnemies()
    {
        // ShootingBehaviour adds EnemyBullet (frames 86-91 of "sprites") on each copy; Bullet reads
        // its LightCreator. Speed: Bullet's default, as ShootingBehaviour passes -1.
        enemyBullet = Sprite("enemybullet", "sprites").With<LightCreator>()
            .With<Bullet>(b => { b.colorscheme = FlickeringColor.GameColors.ENEMYBULLET; b.playerbullet = false; });

        // ---- cave: GoodGuy.cs ----
        goblin = Walker("goblin", "smallenemies").With<LifeShit>().With<EnemyBrain>().With<PatrolBehaviour>().With<Goblin>();

        // Mole swaps its two hitboxes when it hides; both sit on the sprite (autoPosition). The
        // spiky one stays hurtable, so hits on the shield reach LifeShit's OnHurtButInvincible.
        // Frames 9-35 fit "bigsprites3", which the icon grid shows from frame 9.
        mole = Walker("mole", "bigsprites3").With<LifeShit>().With<EnemyBrain>().With<PatrolBehaviour>().With<Mole>();
        GameObject running = Hitbox(mole, 0.25f, true, true);
        GameObject spiky = Hitbox(mole, 0.4f, false, false);
        mole.Get<Mole>().runninghitbox = running.Get<EnemyHitbox>();
        mole.Get<Mole>().spikyhitbox = spiky.Get<EnemyHitbox>();

        bat = Flyer("bat", "smallenemies").With<LifeShit>().With<EnemyBrain>().With<FlyingEnemy>(f => f.maxmovespeed = 6f).With<Bat>();
        dropper = Flyer("dropper", "smallenemies").With<LifeShit>().With<EnemyBrain>().With<Dropper>();
        // Nothing but WallPatrolBehaviour calls the crawl's Walk; walkspeed 1 as CritterBehaviour's
        // crawlers.
        slug = Flyer("slug", "smallenemies").With<LifeShit>().With<EnemyBrain>()
            .With<WallCrawlingBehaviour>(w => w.walkspeed = 1f).With<WallPatrolBehaviour>().With<WallSlug>();

        // ---- ghosts and hellven ----
        ghost = Flyer("ghost", "smallenemies").With<LifeShit>().With<EnemyBrain>().With<FlyingEnemy>(f => f.maxmovespeed = 6f).With<Ghost>();
        fish = Flyer("fish", "smallenemies").With<LifeShit>().With<EnemyBrain>().With<FlyingEnemy>(f => f.maxmovespeed = 6f).With<Fish>();

        // ---- robots: RobotBase sets skulltype and LifeShit.robot in Start ----
        robotwalker = Walker("robotwalker", "smallenemies").With<LifeShit>()
            .With<EnemyBrain>().With<PatrolBehaviour>().With<RobotBase>().With<RobotWalker>();
        // The head is a second SCON that SeperateSconCreator makes a fixed step later (its sheet is
        // the creator's default); ShootingTurret adds ShootingTurretHead then.
        shootingturret = Flyer("shootingturret", "smallenemies").With<LifeShit>()
            .With<EnemyBrain>().With<WallCrawlingBehaviour>()
            .With<ShootingBehaviour>(s => s.pre_bullet = enemyBullet).With<RobotBase>().With<SeperateSconCreator>().With<ShootingTurret>();
        ballerbot = EnemyRoot("ballerbot", "smallenemies").With<PhysicsObject>().With<LifeShit>()
            .With<EnemyBrain>().With<RobotBase>().With<BallerBot>();
        // FlyingBoxBot raises maxmovespeed itself and makes its propeller; it carries a ballerbot.
        boxbot = Flyer("boxbot", "smallenemies").With<LifeShit>()
            .With<EnemyBrain>().With<FlyingEnemy>().With<RobotBase>().With<FlyingBoxBot>();

        // ---- down world: CLOUDLING.cs and the rest ----
        // BiteFly, DevilBall, BigCloud and Cloudling play and scale their own animations, which
        // EnemyBrain's handling would override each frame.
        bitefly = Flyer("bitefly", "sprites").With<LifeShit>().With<EnemyBrain>(e => e.handleanimations = false)
            .With<FlyingEnemy>().With<BiteFly>();
        devilball = EnemyRoot("devilball", "sprites").With<PhysicsObject>().With<LifeShit>()
            .With<EnemyBrain>(e => e.handleanimations = false).With<DevilBall>();
        devilrunner = Walker("devilrunner", "sprites").With<LifeShit>().With<EnemyBrain>().With<PatrolBehaviour>().With<DevilRunner>();
        fatbug = Flyer("fatbug", "bigsprites").With<LifeShit>().With<EnemyBrain>()
            .With<ShootingBehaviour>(s => s.pre_bullet = enemyBullet).With<FatBug>();
        wallcanon = Flyer("wallcanon", "bigsprites").With<LifeShit>().With<EnemyBrain>()
            .With<WallCrawlingBehaviour>(w => w.walkspeed = 1f).With<WallPatrolBehaviour>()
            .With<ShootingBehaviour>(s => s.pre_bullet = enemyBullet).With<WallCanon>();

        // ---- fart world ----
        bopSkull = Flyer("bopskull", "sprites").With<LifeShit>().With<EnemyBrain>().With<BopSkull>();

        // ---- the cave boss's snake: it brings the EnemySpawnBrain's enemies in ----
        // The body parts copy the head's colour, so they have no FlickeringColor. Sheet: free choice.
        snakeBody = Obj("snakebody").With<AnimationBrain>(a => a.spritesheet = "bigsprites4").With<EnemySnakeBody>();
        snakeSpawner = Obj("snakespawner")
            .With<FlickeringColor>(f => f.myColor = FlickeringColor.GameColors.ENEMY)
            .With<AnimationBrain>(a => a.spritesheet = "bigsprites4")
            .With<EnemySnakeSpawner>(s => s.bodypart = snakeBody);
    }
}
