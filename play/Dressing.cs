using UnityEngine;
using static Table;

/// <summary>
/// The level object: the DressingSpawner with its prefabs. Level scripts, LevelGenHelper and
/// RoomDecorator fetch the spawner with GetComponent, so a level scene puts its own script and
/// generator components on this same object (Scenes.level).
/// </summary>
public static partial class Scenes
{
    /// <summary>The object Dressing() made in the scene being built; the level's own components go on it.</summary>
    static GameObject level;

    static partial void Dressing()
    {
        level = Obj("Level").With<DressingSpawner>(d =>
        {
            d.goblin = Prefabs.goblin;
            d.mole = Prefabs.mole;
            d.bat = Prefabs.bat;
            d.dropper = Prefabs.dropper;
            d.ghost = Prefabs.ghost;
            d.slug = Prefabs.slug;
            d.robotwalker = Prefabs.robotwalker;
            d.ballerbot = Prefabs.ballerbot;
            d.shootingturret = Prefabs.shootingturret;
            d.boxbot = Prefabs.boxbot;
            d.bitefly = Prefabs.bitefly;
            d.devilball = Prefabs.devilball;
            d.devilrunner = Prefabs.devilrunner;
            d.fish = Prefabs.fish;
            d.fatbug = Prefabs.fatbug;
            d.wallcanon = Prefabs.wallcanon;
            d.bopSkull = Prefabs.bopSkull;

            d.newdoorway = Prefabs.newdoorway;
            d.newbutthole = Prefabs.newbutthole;
            d.spirit = Prefabs.spirit;
            d.lootammo = Prefabs.ammo;
            d.lootheart = Prefabs.heart;
            d.chest = Prefabs.chest;
            d.critter = Prefabs.critter;
            d.fakePlatform = Prefabs.fakePlatform;
            d.clothesrack = Prefabs.clothesrack;
            d.gravestone = Prefabs.gravestone;
            d.flowerball = Prefabs.flowerball;
            d.sallyball = Prefabs.sallyball;
            d.ankh = Prefabs.backpacks[5];

            d.gunAltar = Prefabs.gunAltar;
            d.explosion = Prefabs.explosion;

            d.twinklestar = Prefabs.twinklestar;
            d.rune = Prefabs.rune;
            d.ammo = Prefabs.ammo;
            d.heart = Prefabs.heart;
            d.merchant = Prefabs.merchant;
            d.sellaltar = Prefabs.sellaltar;
        });
    }
}

/// <summary>
/// DressingSpawner's props: the world snake's door and butthole, critters, altars, racks, the
/// merchant, explosions and the small pickups. DressingSpawner's lootcoin, lootfruit, fruit,
/// grammophone, headtree, shotgun, rifle and hanglamp stay empty, as do its death, hillfriend,
/// bigCloud, deathTomb, jumpfly and walljumper: no script that a scene holds spawns them.
/// </summary>
public static partial class Prefabs
{
    public static GameObject snakeLimb, newdoorway, newbutthole, spirit, chest, critter, fakePlatform,
        clothesrack, gravestone, flowerball, sallyball, gunAltar, explosion, twinklestar, merchant, sellaltar;

    static partial void BuildDressing()
    {
        // The world snake: a head that grows a chain of limbs from limb_prefab in its Start; the
        // door eats the player, the butthole spits it out. The sheet name is a free choice.
        snakeLimb = Sprite("worldsnakelimb", "worldsnake").With<WorldSnakeBumpBehaviour>().With<WorldSnakeLimb>();
        newdoorway = Sprite("newdoorway", "worldsnake")
            .With<WorldSnakeHead>(h => h.limb_prefab = snakeLimb)
            .With<WorldSnakeDoorway>();
        newbutthole = Sprite("newbutthole", "worldsnake")
            .With<WorldSnakeHead>(h => h.limb_prefab = snakeLimb)
            .With<ButtHoleEntry>();

        // CritterBehaviour adds its own crawling or swarming to the physics body.
        critter = Sprite("critter", "sprites").With<PhysicsObject>().With<CritterBehaviour>();

        // The platform bobs at its root; its solid child is a Ground surface (WallCrawlingBehaviour
        // looks for FakePlatformCollider on a SurfaceBrain), its trigger child keeps it hidden while
        // something is inside. Its width, 1.5, is a free choice.
        fakePlatform = Sprite("fakeplatform", "sprites").With<FlickerFader>().With<FakePlatform>();
        FakePlatform fake = fakePlatform.Get<FakePlatform>();
        GameObject solid = Obj("Ground", fakePlatform).OnLayer("Ground")
            .With<SurfaceBrain>(s => { s.normal = Vector2.up; s.surfacenormal = Vector2.up; s.collisionRotation = 90f; })
            .With<FakePlatformCollider>(f => f.plat = fake);
        solid.transform.localScale = new Vector3(1.5f, 0.1f, 1f);
        Obj("trigger", fakePlatform)
            .With<BoxCollider2D>(b => { b.isTrigger = true; b.size = new Vector2(1.5f, 0.5f); })
            .With<FakePlatformCollider>(f => f.plat = fake);

        // Invincible (Chest's Start sets it): a hit or a landing only pops it. On the Enemy layer
        // so bullets reach its LifeShit.
        chest = Sprite("chest", "chestsprites", "Enemy")
            .With<CircleCollider2D>(c => c.radius = 0.32f)
            .With<LightCreator>()
            .With<PlatformerBrain>(p => p.weight = 3f)
            .With<LifeShit>()
            .With<FlickerFader>()
            .With<Chest>();

        // Racks and altars hold their item at a child transform; the heights are free choices.
        clothesrack = Sprite("clothesrack", "sprites");
        GameObject rackPos = Obj("backpackpos", clothesrack).At(0f, 1f);
        clothesrack.With<BackpackRack>(b => b.backpackposTrans = rackPos.transform);

        // GraveStone reads AnimationBrain.scon in its Awake, so AnimationBrain (from Sprite) comes first.
        // Tombs and flower balls only lie about: their layer meets nothing but the level's surfaces.
        gravestone = Sprite("gravestone", "sprites", "Ignore Raycast").With<PhysicsObject>();
        GameObject gravePos = Obj("headpos", gravestone).At(0f, 1f);
        // GraveStone turns and scales the glyph on its face, drawn in front of the stone's sprite (-1000).
        Obj("glyph", gravestone).At(0f, 0.4f).With<GlyphFace>(g => g.spriteLayer = -990);
        gravestone.With<BackpackRack>(b => b.backpackposTrans = gravePos.transform).With<GraveStone>();

        gunAltar = Sprite("gunaltar", "sprites");
        GameObject gunPos = Obj("gunpos", gunAltar).At(0f, 1.5f);
        gunAltar.With<GunAltar>(g => g.gunposTrans = gunPos.transform);

        sellaltar = Sprite("sellaltar", "sprites");
        GameObject carry = Obj("carrypos", sellaltar).At(0f, 1f);
        sellaltar.With<SellAltar>(s => s.carryTrans = carry.transform);

        // The merchant is shot at but never meant to die (it caps its grudge at 9 shots): its
        // health is a free choice. Not a real enemy: it counts for nothing and hurts nobody.
        merchant = Sprite("merchant", "sprites", "Enemy")
            .With<LifeShit>(l => { l.health = 1000; l.destroyondeath = false; })
            .With<PhysicsObject>()
            .With<EnemyBrain>(e => { e.realEnemy = false; e.countsOnScreen = false; e.hurtPlayer = false; e.handleanimations = false; e.skulltype = EnemyBrain.SkullType.none; e.coinworth = 0; })
            .With<Merchant>();

        // DressingSpawner.Explosion gets the sound bank straight after spawning.
        explosion = Sprite("explosion", "sprites").With<SoundEffectsBank>().With<Explosion>();

        flowerball = Sprite("flowerball", "sprites", "Ignore Raycast").With<LightCreator>().With<PhysicsObject>().With<FlowerBall>();
        sallyball = Sprite("sallyball", "sprites").With<PhysicsObject>().With<SallyBall>();
        twinklestar = Sprite("twinklestar", "sprites").With<TwinkleStar>();
        spirit = Sprite("spirit", "sprites").With<Spirit>();
    }
}
