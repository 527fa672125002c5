/*
 * Enters a level through its entrance, spawns or gives items and enemies near the player, runs the
 * world with scripted keys, and asserts on the game's state. Several tests enter a second time or
 * reload, so P reads GameControls.player afresh on each use. Kill and Enter both depend on short
 * World.Run waits, so that spawns start and destroys take effect before the next assertion.
 * Program.afterFrame is a per-frame hook that samples a value; each test that sets it clears it
 * again so later runs are unaffected.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Playing a level: the player, gear, enemies, combo, pickups, shops, HUD and camera,
/// driven by keys in scenes built by play/'s tables.</summary>
public class PlayTests
{
    /// <summary>
    /// Read on each use, because every Enter or Load makes a new player.
    /// </summary>
    static Player P { get { return GameControls.player; } }
    static DressingSpawner D { get { return DressingSpawner.PLEASE; } }

    /// <summary>Loads the scene and lets the player out of the entrance onto the ground.</summary>
    static Player Enter(string scene, bool quiet = true)
    {
        World.Load(scene);
        World.Run(3f, "1.4 space");
        // In quiet mode the scene's own enemies are removed, so only those a test spawns can act.
        if (quiet) foreach (EnemyBrain e in Object.FindObjectsOfType<EnemyBrain>()) Object.Destroy(e.gameObject);
        // Gives the destroys a frame to take effect.
        World.Run(0.1f);
        return P;
    }

    static EnemyBrain Spawn(GameObject prefab, float dx, float dy = 0f)
    {
        // Spawned at an offset from the player's current position.
        return D.Spawn(prefab, P.POSITION + new Vector2(dx, dy), false).GetComponent<EnemyBrain>();
    }

    /// <summary>An enemy that has started (and so counts its death), then dies.</summary>
    static void Kill(GameObject prefab)
    {
        EnemyBrain e = Spawn(prefab, 3f);
        // The enemy must run a step first, or its death would not count toward kills or combo.
        World.Run(0.1f);
        e.Hurt();
        // 0.2 s for the death to register.
        World.Run(0.2f);
    }

    [Fact]
    public void ThePlayerLandsOnGeneratedGroundJumpsAndDoublejumps()
    {
        // Not quiet: the scene's enemies stay, so the landing is tested in the full level.
        Player p = Enter("Cave", quiet: false);
        Assert.True(p.controllable && p.plat.GROUNDED);
        Assert.NotNull(p.plat.lastSurface);
        float ground = p.POSITION.y;
        // A z press lifts the player more than 0.5 above the ground.
        World.Run(0.3f, "0 z");
        Assert.False(p.plat.GROUNDED);
        Assert.True(p.POSITION.y > ground + 0.5f);
        World.Run(0.3f, "0 z");
        // A second z in the air is the double jump and leaves currentjumpcount at 1.
        Assert.Equal(1, p.plat.currentjumpcount);
    }

    /// <summary>The highest the player gets in a second of the given keys.</summary>
    static float Peak(params string[] keys)
    {
        float top = P.POSITION.y;
        // Samples the height after every frame, so the highest point is kept rather than the end
        // point.
        Program.afterFrame = () => top = Mathf.Max(top, P.POSITION.y);
        World.Run(1f, keys);
        // Cleared so later runs do not keep writing to top.
        Program.afterFrame = null;
        return top;
    }

    [Fact]
    public void HoldingDownCutsAJumpShortAndDucks()
    {
        Player p = Enter("Cave");
        float ground = p.POSITION.y;
        // A full jump against one with down held from 0.05 s for 0.5 s; the cut jump must reach
        // under 70% of the full height.
        float full = Peak("0 z") - ground, cut = Peak("0 z", "0.05 down 0.5") - ground;
        Assert.True(cut < full * 0.7f);
        World.Run(0.3f, "0 down 1");
        Assert.True(p.ISDUCKING);
    }

    [Fact]
    public void APickedUpGunShootsBulletsThatSpendAmmoAndHurtAnEnemy()
    {
        // The test level drops a gun, a head and a backpack on the player.
        Player p = Enter("LevelLoader");
        Gun gun = p.gun;
        Assert.NotNull(gun);
        EnemyBrain goblin = Spawn(Prefabs.goblin, 3f);
        // Fires at 0.2, 0.9 and 1.6 s after the right tap.
        World.Run(2.2f, "0 right 0.05", "0.2 x", "0.9 x", "1.6 x");
        Assert.True(gun.AMMO < gun.MAXAMMO);
        // Passes if the goblin was destroyed or has lost health from 3.
        Assert.True(goblin == null || goblin.life.HEALTH < 3);
    }

    [Fact]
    public void EnemiesMoveHurtOnContactAndDieFromExplosionsAndStomps()
    {
        Player p = Enter("LevelLoader");
        EnemyBrain walker = Spawn(Prefabs.goblin, 4f);
        Vector2 from = walker.POSITION;
        World.Run(1f);
        Assert.True((walker.POSITION - from).magnitude > 0.5f);
        Object.Destroy(walker.gameObject);
        // Away from the origin, where DressingSpawner spawns nothing (no explosion either).
        p.POSITION += Vector2.right * 3f;
        World.Run(0.5f);
        // 0.3 above the player, so it touches at once and wrecks the player.
        EnemyBrain goblin = Spawn(Prefabs.goblin, 0f, 0.3f);
        World.Run(0.5f);
        Assert.True(p.WRECKED);
        int kills = StateSaver.inst.killcount;
        for (int i = 0; i < 3 && goblin != null && !goblin.life.DEAD; i++)
        {
            // Up to three explosions, 0.1 to the goblin's right, until it dies or is gone.
            D.Explosion(goblin.POSITION + Vector2.right * 0.1f);
            World.Run(0.6f);
        }
        Assert.True(goblin == null || goblin.life.DEAD);
        Assert.True(StateSaver.inst.killcount > kills);
        // A fresh entrance ends the wreck; the player is then lifted 1.5 so it falls onto the
        // goblin below.
        p = Enter("LevelLoader");
        EnemyBrain stomped = Spawn(Prefabs.goblin, 0f);
        p.POSITION += Vector2.up * 1.5f;
        World.Run(0.5f);
        Assert.True(stomped == null || stomped.life.HEALTH < 3);
        Assert.False(p.WRECKED);
    }

    [Fact]
    public void EnemyBulletsHurtThePlayer()
    {
        Player p = Enter("Cave");
        PlayerHead head = World.Give<PlayerHead>(Prefabs.heads[1]);
        Spawn(Prefabs.fatbug, 0f, 1.5f);
        // Waits up to 4 s for the fatbug's shots to hit the head.
        for (int i = 0; i < 40 && head.life.HEALTH == head.life.MAXHEALTH; i++) World.Run(0.1f);
        Assert.True(head.life.HEALTH < head.life.MAXHEALTH);
    }

    [Fact]
    public void KillsBuildTheComboTheFifthDropsARuneAndRunesMakeKillsScore()
    {
        Player p = Enter("LevelLoader");
        for (int i = 1; i <= 5; i++)
        {
            Kill(Prefabs.goblin);
            // Each kill adds one to the combo: five kills, combo 5.
            Assert.Equal(i, StateSaver.COMBO.CURRENT);
        }
        Glyph rune = Object.FindObjectOfType<Glyph>();
        Assert.NotNull(rune);
        p.POSITION = rune.transform.position;
        // Stands on the rune for 1.5 s to collect it.
        World.Run(1.5f);
        Assert.Equal(1, StateSaver.RUNECOUNT);
        Kill(Prefabs.goblin);
        Assert.True(StateSaver.SCORE_INT > 0);
        // A kill keeps the combo for 5 s, also after the level start reset its timer to 3 s.
        World.Run(4f);
        Assert.NotEqual(0, StateSaver.COMBO.CURRENT);
        // 4 s after the last kill is under the 5 s hold, so the combo stays; 9 s is over it, so it
        // drops to 0.
        World.Run(5f);
        Assert.Equal(0, StateSaver.COMBO.CURRENT);
    }

    [Fact]
    public void NoRuneDropsAtRuneMax()
    {
        Enter("LevelLoader");
        // At the maximum, five kills must drop no rune.
        StateSaver.RUNECOUNT = StateSaver.RUNEMAX;
        for (int i = 0; i < 5; i++) Kill(Prefabs.goblin);
        Assert.Null(Object.FindObjectOfType<Glyph>());
    }

    [Fact]
    public void AChestPopsAHeartThatHealsTheHead()
    {
        Player p = Enter("Cave");
        PlayerHead head = World.Give<PlayerHead>(Prefabs.heads[1]);
        // Heal(-2) takes two health, so a heart that heals one leaves the head at MAXHEALTH − 1.
        head.life.Heal(-2);
        LifeShit chest = D.Spawn(Prefabs.chest, p.POSITION + Vector2.right, false).GetComponent<LifeShit>();
        World.Run(0.2f);
        chest.Hurt(Vector2.right);
        World.Run(1.5f);
        HeartDrop heart = Object.FindObjectOfType<HeartDrop>();
        // Moves onto the heart only if one exists; if none dropped, the final assertion fails.
        if (heart != null) p.POSITION = heart.transform.position;
        World.Run(1.5f);
        Assert.Equal(head.life.MAXHEALTH - 1, head.life.HEALTH);
    }

    [Fact]
    public void ASaleTakesRunesAndEquipsTheItemButLimboIsFree()
    {
        // Runs the same sale in a paid shop and in Limbo; each Enter reloads the scene.
        foreach (string scene in new[] { "CaveCorridor", "LimboMerchant" })
        {
            Player p = Enter(scene);
            StateSaver.RUNECOUNT = 5;
            if (scene == "CaveCorridor")
                Assert.Equal(Backpack.Type.ball, Object.FindObjectsOfType<SellAltar>().Single(s => s.ITEMTYPE == "backpack").subject.GetComponent<Backpack>().mType);
            SellAltar table = Object.FindObjectsOfType<SellAltar>().First(s => s.ITEMTYPE == "gun");
            Gun gun = table.subject.GetComponent<Gun>();
            int cost = table.cost;
            // Stands just above and right of the gun's altar, then presses c at 0.5 s.
            p.POSITION = (Vector2)table.transform.position + new Vector2(0.3f, 0.3f);
            World.Run(1f, "0.5 c");
            Assert.Same(gun, p.gun);
            // Runes: 5 minus the cost in the corridor; still 5 in Limbo, whose cost must be 0.
            Assert.Equal(scene == "LimboMerchant" ? 5 : 5 - cost, StateSaver.RUNECOUNT);
            Assert.True(scene == "LimboMerchant" ? cost == 0 : cost > 0);
        }
    }

    [Fact]
    public void TheHudShowsHeartsAmmoAndScore()
    {
        Player p = Enter("Cave");
        PlayerHead head = World.Give<PlayerHead>(Prefabs.heads[1]);
        Gun gun = World.Give<Gun>(Prefabs.guns[0]);
        World.Run(0.5f, "0 x", "0.3 x");
        // One HUD heart for each point of the head's maximum health.
        Assert.Equal(head.life.MAXHEALTH, Object.FindObjectsOfType<HUDHeart>().Count(h => h.head == head));
        var bullets = Object.FindObjectsOfType<HUDAmmoBullet>().Where(b => b.gun == gun).ToList();
        Assert.Equal(gun.MAXAMMO, bullets.Count);
        // Icons above the sorting-layer threshold of 1000 − MAXAMMO count as loaded; their number
        // must equal AMMO.
        Assert.Equal(gun.AMMO, bullets.Count(b => b.GetComponentInChildren<SCON>().SortingLayer > 1000 - gun.MAXAMMO));
        StateSaver.RUNECOUNT = 2;
        Kill(Prefabs.goblin);
        World.Run(1f);
        // Some score display shows the exact SCORE_INT text after the kill.
        Assert.Contains(Object.FindObjectsOfType<ScoreDisplayBehaviour>(), s => s.GetComponent<Text>().text == StateSaver.SCORE_INT.ToString());
    }

    [Fact]
    public void TheCameraFollowsInsideTheLevelAndShakesOnlyWhenAllowed()
    {
        Player p = Enter("CaveCorridor");
        LevelChunks lc = Object.FindObjectOfType<LevelChunks>();
        // Clamp margin: the smaller of CAM.WIDTH − 6 and half the level width. For example, a
        // level 20 wide with CAM.WIDTH − 6 = 12 gives an edge of 10, which holds the camera at the
        // level's centre.
        float edge = Mathf.Min(CAM.WIDTH - 6f, (lc.LevelRight - lc.LevelLeft) * 0.5f);
        Assert.InRange(Camera.main.transform.position.x, lc.LevelLeft + edge - 0.3f, lc.LevelLeft + edge + 0.3f);
        p.POSITION = new Vector2((lc.LevelLeft + lc.LevelRight) * 0.5f, p.POSITION.y);
        World.Run(2f);
        Assert.InRange(Camera.main.transform.position.x - p.POSITION.x, -2.5f, 2.5f);
        p.POSITION = new Vector2(lc.LevelRight, p.POSITION.y);
        World.Run(2f);
        Assert.InRange(Camera.main.transform.position.x, lc.LevelRight - edge - 0.3f, lc.LevelRight - edge + 0.3f);
        // Shake is measured as the offset of the camera's transform from CAM.position.
        System.Func<float> shake = () => ((Vector2)Camera.main.transform.position - CAM.position).magnitude;
        foreach (bool on in new[] { false, true })
        {
            GameSettings.SETTINGS.screenshake = on;
            // Waits up to 10 s for any earlier shake to settle below 0.2.
            for (int i = 0; i < 20 && shake() > 0.2f; i++) World.Run(0.5f);
            CAM.SHAKE(3f);
            float most = 0f;
            Program.afterFrame = () => most = Mathf.Max(most, shake());
            World.Run(0.5f);
            Program.afterFrame = null;
            // With screenshake off, the largest offset stays at or below 0.3; with it on, it must
            // exceed 0.3.
            Assert.Equal(on, most > 0.3f);
        }
    }

    [Fact]
    public void AHurtTakesTheHeadsHealthFirstAndKnocksTheHeadOff()
    {
        Player p = Enter("Cave");
        PlayerHead head = World.Give<PlayerHead>(Prefabs.heads[1]);
        // The first hurt takes the head's health and knocks it off, while the player lives.
        Assert.True(p.Hurt(Vector2.right));
        Assert.Equal(head.life.MAXHEALTH - 1, head.life.HEALTH);
        Assert.False(p.life.DEAD);
        Assert.False(p.HASHEAD);
        // A second hurt is refused.
        Assert.False(p.Hurt(Vector2.right));
    }

    [Fact]
    public void AWornGodboxKeepsThePlayerUnhurtWhileAnotherLiesOnTheGround()
    {
        Player p = Enter("Cave");
        PlayerHead head = World.Give<PlayerHead>(Prefabs.heads[1]);
        World.Give<Backpack>(Prefabs.backpacks[3]);
        // A second godbox lies 6 units away on the ground and must not affect the worn one.
        PlayerItemSpawner.Spawn(p.POSITION + Vector2.right * 6f, Prefabs.backpacks[3], false);
        World.Run(0.3f, "0 c");
        Assert.False(p.Hurt(Vector2.right));
        Assert.Equal(head.life.MAXHEALTH, head.life.HEALTH);
        // After 6 s the worn box has run out and hurts land again.
        World.Run(6f);
        Assert.True(p.Hurt(Vector2.right), "the box has run out");
    }

    [Fact]
    public void AmmoRunsOutTheBackpackRefillsItAndReloadWhileDuckingDrops()
    {
        Player p = Enter("Cave");
        Gun gun = World.Give<Gun>(Prefabs.guns[1]);
        Backpack pack = World.Give<Backpack>(Prefabs.backpacks[0]);
        // With one bullet left, two shots leave the gun empty.
        gun.AMMO = 1;
        World.Run(1f, "0 x", "0.5 x");
        Assert.Equal(0, gun.AMMO);
        Assert.True(gun.OUTOFAMMO);
        World.Run(2f, "0 c");
        // The backpack refills the gun once and is then used up.
        Assert.False(pack.CANUSE);
        Assert.Equal(gun.MAXAMMO, gun.AMMO);
        // c while ducking drops the gun and keeps the backpack.
        World.Run(0.5f, "0 down 0.4", "0.2 c");
        Assert.Null(p.gun);
        Assert.Same(pack, p.backpack);
    }

    [Fact]
    public void TheTutorialPromptsAShotOnceAGunIsHeldThenAReloadWhileTheGunIsNotFull()
    {
        Enter("TutorialLevel");
        Assert.False(InputPrompt.SHOWING);
        World.Give<Gun>(Prefabs.guns[0]);
        // Giving the gun shows the shoot prompt at once; one shot hides it.
        Assert.True(GameControls.ShootPromptIsShown());
        World.Run(0.5f, "0 x");
        Assert.False(InputPrompt.SHOWING);
        World.Give<Backpack>(Prefabs.backpacks[0]);
        Assert.True(GameControls.ReloadPromptIsShown());
    }

    [Fact]
    public void TheFirstPickupUnlocksAndSavesAnItemAndStartItemsAreKept()
    {
        Enter("Cave");
        Assert.False(PlayerItemSpawner.inst.lasergun);
        Gun laser = World.Give<Gun>(Prefabs.guns[2]);
        // ES2.Load throws if the tag was never saved, so this also shows it was saved.
        Assert.True(ES2.Load<bool>("lasergun"));
        PlayerItemSpawner.SetStartItems(null, laser, null);
        // keepSave reloads with the saved unlocks, so the laser stays in the spawner's gun list.
        World.Load("Cave", keepSave: true);
        Assert.Contains(Prefabs.guns[2], PlayerItemSpawner.inst.guns);
        Assert.Same(Prefabs.guns[2], PlayerItemSpawner.StartGun());
        Assert.Null(PlayerItemSpawner.StartHead());
        PlayerItemSpawner.ResetStartItems();
        Assert.Null(PlayerItemSpawner.StartGun());
    }

    [Fact]
    public void ThePlayerWalksPastTheTombsWithoutShovingThemAndTakesAHeadFromTheGround()
    {
        Player p = Enter("ItemRoom");
        // Only the tombs left of x = 8, the stretch the player walks through.
        GraveStone[] tombs = Object.FindObjectsOfType<GraveStone>().Where(g => g.transform.position.x < 8f).ToArray();
        float[] before = tombs.Select(g => g.transform.position.x).ToArray();
        World.Run(1.5f, "0 right 1.5");
        Assert.True(p.POSITION.x > 8f);
        // Each tomb moved less than 0.1 either way.
        Assert.All(tombs.Select((g, i) => g.transform.position.x - before[i]), moved => Assert.InRange(moved, -0.1f, 0.1f));
        Assert.True(p.HASHEAD);
    }

    [Fact]
    public void AShovedPlayerStaysInsideTheWallAndAFallBelowTheFloorKills()
    {
        Player p = Enter("Cave");
        World.Give<PlayerHead>(Prefabs.heads[1]);
        // The nearest wall within 30 units to the left.
        Vector2 wall = Physics2D.Raycast(p.POSITION, Vector2.left, 30f, GameSettings.SETTINGS.wallmask).point;
        p.POSITION = wall + Vector2.right * 0.25f;
        World.Run(0.5f);
        // Three goblins at the player's spot push into it; the player must stay right of the wall.
        EnemyBrain[] goblins = { Spawn(Prefabs.goblin, 0.05f), Spawn(Prefabs.goblin, 0.05f), Spawn(Prefabs.goblin, 0.05f) };
        World.Run(1f);
        Assert.True(p.POSITION.x > wall.x);
        foreach (EnemyBrain g in goblins) if (g != null) Object.Destroy(g.gameObject);
        Assert.False(p.life.DEAD);
        // 3 below the level's floor kills within 0.5 s.
        p.POSITION = new Vector2(p.POSITION.x, LevelSettings.SETTINGS.levelfloor - 3f);
        World.Run(0.5f);
        Assert.True(p.life.DEAD);
    }

    [Fact]
    public void AFlyBouncingBetweenThePlayerAndAWallGainsNoSpeed()
    {
        Player p = Enter("Cave");
        Vector2 wall = Physics2D.Raycast(p.POSITION, Vector2.left, 30f, GameSettings.SETTINGS.wallmask).point;
        p.POSITION = wall + Vector2.right * 1f;
        PhysicsObject fly = D.SpawnCritter(wall + Vector2.right * 0.5f, CritterBehaviour.CritterType.Fly).GetComponent<PhysicsObject>();
        // With the player near, SwarmingBehaviour lifts off: no weight, and bounciness 1.5.
        World.Run(0.5f);
        // Lifted off: the fly has no weight.
        Assert.Equal(0f, fly.weight);
        fly.POSITION = wall + Vector2.right * 0.5f;
        fly.VELOCITY = Vector2.left * 4f;
        float fastest = 0f;
        for (int i = 0; i < 30; i++)
        {
            // 30 frames at 60 per second, about 0.5 s; the fastest speed must never exceed the 4
            // it started with.
            World.Run(1f / 60f);
            fastest = Mathf.Max(fastest, fly.VELOCITY.magnitude);
        }
        Assert.InRange(fastest, 0f, 4f);
        Assert.True(p.POSITION.x > wall.x);
    }
}
