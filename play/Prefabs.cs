using UnityEngine;
using UnityEngine.UI;
using static Table;

/// <summary>
/// The prefab table: for each prefab field the scripts instantiate, the components the scripts get
/// from it, in the order their Awakes need. Prefabs stay out of the scene and are never woken;
/// their copies are. The art is blank. Tuning values come from the scripts' defaults and comments.
/// </summary>
public static partial class Prefabs
{
    public static GameObject inputPrompt, particle, bullet, player, rune, ammo, heart;
    public static GameObject gonnerLogo, inGameMenu, highscoreText, creditsText;
    public static GameObject[] heads, guns, backpacks;

    /// <summary>Builds every prefab once, before the first scene.</summary>
    public static void Build()
    {
        Engine.buildingAssets = true;
        try { BuildAll(); }
        finally { Engine.buildingAssets = false; }
    }

    /// <summary>A sprite-bearing root: its SCON child is made by AnimationBrain's Awake.</summary>
    static GameObject Sprite(string name, string sheet, string layer = null)
    {
        GameObject go = Obj(name).With<FlickeringColor>().With<AnimationBrain>(a => a.spritesheet = sheet);
        return layer == null ? go : go.OnLayer(layer);
    }

    /// <summary>Heads, guns and backpacks: carried items on the pickup layer.</summary>
    static GameObject Item(string name, string sheet)
    {
        return Sprite(name, sheet, "Pickup").With<LightCreator>().With<PhysicsObject>().With<CarryItem>();
    }

    static GameObject MakeHead(string name, PlayerHead.HeadType type, System.Type script)
    {
        GameObject go = Item(name, "player").With<LifeShit>().With<PlayerHead>(h => h.mType = type);
        go.AddComponent(script);
        return go;
    }

    static GameObject MakeGun(string name, Gun.Type type, System.Type script)
    {
        GameObject go = Item(name, "weapons").With<Gun>(g => { g.mType = type; g.pre_bullet = bullet; });
        go.AddComponent(script);
        return go;
    }

    static GameObject MakeBackpack(string name, Backpack.Type type)
    {
        return Item(name, "player").With<Backpack>(b => b.mType = type);
    }

    static GameObject Drop<T>(string name) where T : Component
    {
        return Sprite(name, "sprites", "Pickup").With<LightCreator>().With<PhysicsObject>().With<Loot>().With<T>();
    }

    // Each part of the table builds its prefabs.
    static partial void BuildMenus();
    static partial void BuildDressing();
    static partial void BuildEnemies();
    static partial void BuildStory();
    static partial void BuildBosses();

    static void BuildAll()
    {
        inputPrompt = Obj("InputPrompt").With<AnimationBrain>().With<InputPrompt>();

        // The particle pool's object: the sprite's name gives AnimBrain its sheet frame.
        particle = Obj("Particle").With<AnimContainer>().With<DPrtclsObjct>();
        Obj("sprite", particle).With<SpriteRenderer>(r => r.sprite = new Sprite { name = "sprites_0" }).With<AnimBrain>();

        bullet = Sprite("bullet", "sprites").With<LightCreator>().With<Bullet>();

        // Tuning the scripts give no value for: movespeed and the two drag factors.
        player = Obj("player").Tagged("Player").OnLayer("Agent")
            .With<CircleCollider2D>(c => c.radius = 0.25f)
            .With<FlickeringColor>()
            .With<AnimationBrain>(a => a.spritesheet = "player")
            .With<LightCreator>(l => l.isPlayer = true)
            .With<PlatformerBrain>(p => { p.movespeed = 8f; p.grounddrag = 0.3f; p.airdrag = 0.15f; p.jumpheight = 10f; p.weight = 3f; p.doublejumps = 1; p.allowAirTurn = true; })
            .With<LifeShit>(l => { l.destroyondeath = false; l.health = 1; })
            .With<Player>()
            .With<PlayerSoundEffects>()
            .With<PlayerControls>()
            .With<PlatformerAnimations>()
            .With<DeathEffect>()
            .With<ScoreScreen>()
            // Hurts the player below the level's floor until it dies; teleportToSafety stays off,
            // as it would put the player back on its last ground unhurt.
            .With<DieOffscreen>();

        // PlayerItemSpawner's slots, in the order its comments give.
        heads = new[]
        {
            MakeHead("teddyhead", PlayerHead.HeadType.teddy, typeof(TeddyHead)),
            MakeHead("skullhead", PlayerHead.HeadType.skull, typeof(SkullHead)),
            MakeHead("brickhead", PlayerHead.HeadType.brick, typeof(BrickHead)),
            MakeHead("gunhead", PlayerHead.HeadType.gun, typeof(GunHead)),
            MakeHead("ghosthead", PlayerHead.HeadType.ghost, typeof(GhostHead)),
            MakeHead("anthead", PlayerHead.HeadType.ant, typeof(AntHead)),
            MakeHead("shithead", PlayerHead.HeadType.shit, typeof(ShitHead)),
        };
        heads[3].GetComponent<GunHead>().bullet_prefab = bullet;
        guns = new[]
        {
            MakeGun("rifle", Gun.Type.rifle, typeof(Rifle)),
            MakeGun("shotgun", Gun.Type.shotgun, typeof(Shotgun)),
            MakeGun("lasergun", Gun.Type.laser, typeof(Lasergun)),
            MakeGun("lightninggun", Gun.Type.lightning, typeof(LightningGun)),
            MakeGun("rocketgun", Gun.Type.rocket, typeof(GrenadeGun)),
        };
        backpacks = new[]
        {
            MakeBackpack("backpack", Backpack.Type.reload),
            MakeBackpack("lilchick", Backpack.Type.explosion),
            MakeBackpack("sharkfin", Backpack.Type.fastShot),
            MakeBackpack("godbox", Backpack.Type.invincibility),
            MakeBackpack("ball", Backpack.Type.ball),
            MakeBackpack("ankh", Backpack.Type.ankh),
        };

        ammo = Drop<AmmoDrop>("ammo");
        heart = Drop<HeartDrop>("heart");
        // Glyph builds its own sprite parts; LightCreator comes after it to find part 0's SCON.
        rune = Obj("rune").OnLayer("Pickup").With<PhysicsObject>().With<Loot>().With<Glyph>().With<LightCreator>();

        gonnerLogo = Obj("logo").With<LogoContainer>();
        highscoreText = Ui("highscore text").With<Text>().With<ButtonWobble>().With<HighscoreText>();
        creditsText = Ui("credits text").With<Text>().With<ButtonWobble>().With<CreditsText>();

        BuildEnemies();
        BuildDressing();
        BuildStory();
        BuildBosses();
        BuildMenus();
    }
}
