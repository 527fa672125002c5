/*
 * Loads each boss or meeting scene, runs the world for set times with scripted keys, and asserts
 * on the game's own objects. The tests cover boss attacks, how each boss death lowers
 * Time.timeScale, the exit opening, Sally's meetings, Death's chase, the queued intro cutscene,
 * and achievements without Steam. The helpers share static game state: GameControls.player and the
 * godmode flag. Each Godmode is held by a `using`, so the flag is cleared even when an assertion
 * throws. Waits run in short steps and stop when the awaited state appears, with a step limit so a
 * missing behaviour fails an assertion instead of hanging.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The bosses, Sally's meetings, Death's chase, the cutscenes and the achievements.</summary>
public class BossTests
{
    /// <summary>
    /// Find gives one live object of the type; Count counts all live ones, so a count taken before
    /// and after a step shows spawns or deaths.
    /// </summary>
    static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
    static int Count<T>() where T : Object { return Object.FindObjectsOfType<T>().Length; }
    /// <summary>
    /// Every hurt pushes upward; in these tests three hurts kill a boss, a hatch or a snake.
    /// </summary>
    static void Hurt(LifeShit life, int times) { for (int i = 0; i < times; i++) life.Hurt(Vector2.up); }

    /// <summary>Loads the scene and lets its fade-in end: nothing is hurt while the game is hidden.</summary>
    static void Load(string scene, params string[] keys)
    {
        World.Load(scene);
        // 1.5 s covers the fade-in, and the next line fails early if it does not, because hurts
        // dealt while the game is hidden would be lost.
        World.Run(1.5f, keys);
        Assert.True(SceneTransition.GAMEVISIBLE);
    }

    /// <summary>The player unhurtable while it lives (as the god box makes it), so it reaches the exit.</summary>
    sealed class Godmode : System.IDisposable
    {
        /// <summary>
        /// The flag is static, so Dispose must reset it or later tests would run with an unhurtable
        /// player.
        /// </summary>
        public Godmode() { GameControls.godmode = true; }
        public void Dispose() { GameControls.godmode = false; }
    }

    /// <summary>
    /// Puts the player on the exit doorway.
    /// </summary>
    static void ToDoor()
    {
        GameControls.player.transform.position = Find<WorldSnakeDoorway>().transform.position;
        // Zeroes the velocity so leftover momentum cannot carry the player off the doorway before
        // it triggers.
        GameControls.player.plat.VELOCITY = Vector2.zero;
    }

    [Fact]
    public void CaveBossesAttackAndEachDeathSlowsTimeTillTheLastOpensTheExit()
    {
        using var god = new Godmode();
        Load("CaveBoss", "1 space");
        // Copied into a list so the indices stay fixed while the bosses die.
        List<CaveBoss> bosses = Find<CaveBossLevel>().bosses.ToList(); // three, at difficulty 3
        int enemies = Count<EnemyBrain>();
        bool charged = false;
        // Up to 32 quarter-second steps (8 s); it stops early once a charge has been seen and the
        // enemy count has risen.
        for (int i = 0; i < 32 && !(charged && Count<EnemyBrain>() > enemies); i++)
        {
            World.Run(0.25f);
            // A speed above 15 counts as a charge; the |= keeps it true once seen.
            charged |= bosses.Any(b => b.GetComponent<PhysicsObject>().VELOCITY.magnitude > 15f);
        }
        Assert.True(charged, "a boss charges");
        Assert.True(Count<EnemyBrain>() > enemies, "a boss drops a bat or a dropper");

        // Before any boss dies, the doorway must sit more than 5 units below the player.
        Assert.True(Find<WorldSnakeDoorway>().transform.position.y < GameControls.player.POSITION.y - 5f, "the exit hides");
        Hurt(bosses[0].enemy.life, 3);
        // Each death lowers the time scale: 0.75 after the first, 0.5 after the second, and 0.001
        // after the last.
        Assert.Equal(0.75f, Time.timeScale);
        Hurt(bosses[1].enemy.life, 3);
        Assert.Equal(0.5f, Time.timeScale);
        Hurt(bosses[2].enemy.life, 3);
        Assert.Equal(0.001f, Time.timeScale);
        enemies = Count<EnemyBrain>();
        World.Run(3.5f);
        // Once the last boss is dead, fewer enemies remain than there were just after its death.
        Assert.True(Count<EnemyBrain>() < enemies);
        ToDoor();
        World.Run(3.5f);
        Assert.NotEqual("CaveBoss", World.Scene);
    }

    [Fact]
    public void RobotKingHatchesPopAfterThreeHitsAndTheFourthCrackKillsTheKing()
    {
        using var god = new Godmode();
        Load("RobotBoss", "1 space");
        // The rack in this scene offers the invincibility backpack.
        Assert.Equal(Backpack.Type.invincibility, Find<BackpackRack>().carriedItem.GetComponent<Backpack>().mType);
        RobotKing king = Find<RobotKing>();
        RobotKingCrack[] cracks = Object.FindObjectsOfType<RobotKingCrack>();
        // Only hatches whose underMyCover is set are used, and each is taken by its LifeShit.
        LifeShit[] hatches = Object.FindObjectsOfType<RobotKingHatch>().Where(h => h.underMyCover != null)
            .Select(h => h.GetComponent<LifeShit>()).ToArray();
        int enemies = Count<EnemyBrain>();
        Hurt(hatches[0], 2);
        // Two hits leave a hatch alive; the third kills it.
        Assert.False(hatches[0].DEAD);
        Hurt(hatches[0], 1);
        // The killed hatch moves to layer 18.
        Assert.Equal(18, hatches[0].gameObject.layer);
        // Exactly one crack is exposed, and the king still has 3 health.
        Assert.Single(cracks, c => c.exposed);
        Assert.Equal(3, king.life.HEALTH);
        World.Run(0.6f);
        Assert.True(Count<EnemyBrain>() > enemies, "the exposed crack spawns robots");

        // Each further hatch is killed with three hits; the king goes from 3 health to dead.
        foreach (LifeShit hatch in hatches.Skip(1)) Hurt(hatch, 3);
        Assert.True(king.life.DEAD);
        Rigidbody2D carcass = Find<RobotKingCarcass>().GetComponent<Rigidbody2D>();
        // Waits up to 10 s, in 0.5 s steps, while the king still exists or the carcass is
        // kinematic or moving faster than 0.1.
        for (int i = 0; i < 20 && (king != null || carcass.isKinematic || carcass.velocity.magnitude > 0.1f); i++) World.Run(0.5f);
        // Compares with null, which Unity's overloaded operator makes true for a destroyed object.
        Assert.True(king == null, "the king is gone in its explosions");
        Assert.True(!carcass.isKinematic && carcass.position.y > 5f, "the carcass fell onto the slab");
        ToDoor();
        World.Run(3f);
        Assert.NotEqual("RobotBoss", World.Scene);
    }

    [Fact]
    public void DownWorldSnakesChaseAreBoppedOnTheirTailsAndTheirDeathsClearTheWay()
    {
        using var god = new Godmode();
        Load("DownWorldBoss", "1 space");
        ChaserSnake[] snakes = Object.FindObjectsOfType<ChaserSnake>();
        LifeShit[] lives = snakes.Select(s => s.GetComponent<LifeShit>()).ToArray();
        Vector2 start = GameControls.player.POSITION;
        // The chain segment with index 10 serves as the snake's tail.
        ChaserChainDeath tail = Object.FindObjectsOfType<ChaserChainDeath>().First(c => c.index == 10);
        // Placed 0.4 above the tail, so the player lands on it within the next 0.05 s.
        GameControls.player.transform.position = (Vector2)tail.transform.position + Vector2.up * 0.4f;
        World.Run(0.05f);
        Assert.True(GameControls.player.plat.VELOCITY.y > 5f, "the player bounces off the tail");
        // Sorted, so it does not matter which snake was bopped: one snake lost one health and the
        // other two still have 3.
        Assert.Equal(new[] { 2, 3, 3 }, lives.Select(l => l.HEALTH).OrderBy(h => h));

        Assert.DoesNotContain(snakes, s => s.chaseStarted);
        GameControls.player.transform.position = start;
        // Holds right for up to 8 s until the first snake starts its chase; all of them must have
        // started by then.
        for (int i = 0; i < 16 && !snakes[0].chaseStarted; i++) World.Run(0.5f, "0 right 0.5");
        Assert.All(snakes, s => Assert.True(s.chaseStarted));
        int enemies = Count<EnemyBrain>();
        foreach (LifeShit life in lives) Hurt(life, 3);
        World.Run(0.05f);
        // 0.9 × 0.9 × 0.9 = 0.729, and the range leaves room for a frame's drift.
        Assert.InRange(Time.timeScale, 0.72f, 0.76f); // 0.9 for each of the three deaths
        World.Run(3.5f);
        Assert.Empty(Object.FindObjectsOfType<ChaserChainDeath>());
        // More than three enemies fewer: the three snakes and at least one other.
        Assert.True(Count<EnemyBrain>() < enemies - 3, "the snakes' deaths hurt every enemy");
        ToDoor();
        World.Run(3f);
        Assert.NotEqual("DownWorldBoss", World.Scene);
    }

    [Fact]
    public void TheWormAmbiencePlaysAtTheNearestSnakeLouderWithinTenUnitsAndEndsWithTheSnakes()
    {
        Load("DownWorldBoss", "1 space");
        SnakeBossAmbience ambience = Find<SnakeBossAmbience>();
        // Single throws unless exactly one SFX source holds the amb_down clip.
        AudioSource amb = Object.FindObjectsOfType<SFX>().Select(s => s.SOURCE).Single(s => s.clip != null && s.clip.name == "amb_down");
        Assert.True(amb.isPlaying && amb.loop);
        float far = amb.volume;
        ChaserSnake[] snakes = Object.FindObjectsOfType<ChaserSnake>();
        // 5 units from a snake, within the ten units the test name gives for the louder volume.
        GameControls.player.transform.position = snakes[0].transform.position + Vector3.right * 5f;
        World.Run(0.05f);
        Assert.True(amb.volume > far);
        foreach (ChaserSnake snake in snakes) Object.Destroy(snake.gameObject);
        World.Run(0.1f);
        // Compares with null, so the ambience object must be destroyed along with the snakes.
        Assert.True(ambience == null);
        Assert.False(amb.isPlaying && amb.clip.name == "amb_down", "the ambience stopped");
    }

    [Fact]
    public void DeathAttacksOnItsTimerWithThreeFeathersAndDiesOfBulletsAndExplosions()
    {
        using var god = new Godmode();
        Load("DeathBoss", "1 space");
        DeathBossHeadAttacks attacks = Find<DeathBossHeadAttacks>();
        DeathBossHealth health = attacks.GetComponent<DeathBossHealth>();
        DeathFeather[] feathers = Object.FindObjectsOfType<DeathFeather>();
        // A rifle's bullet fired at the head (from another side if the stage's ground is in the way).
        Gun rifle = Object.Instantiate(Prefabs.guns[0]).GetComponent<Gun>();
        // Lets the rifle and the head start before any bullet is fired.
        World.Run(0.1f);
        foreach (Vector2 dir in new[] { Vector2.right, Vector2.down, Vector2.left })
        {
            // Stops at the first side whose bullet has hurt the head, so exactly one hit lands: 20
            // down to 19.
            if (health.HEALTH < 20) break;
            rifle.transform.position = (Vector2)attacks.transform.position - dir * 2.5f;
            rifle.shootdir = dir;
            rifle.SpawnBullet(25f, 5f, "rifle");
            World.Run(0.2f);
        }
        Assert.Equal(19, health.HEALTH);

        // Waits up to 7 s, in quarter-second steps, for the head's first attack.
        for (int i = 0; i < 28 && attacks.IDLE; i++) World.Run(0.25f);
        Assert.False(attacks.IDLE);
        World.Run(1.5f);
        // After the attack, exactly three feathers are hurtable.
        Assert.Equal(3, feathers.Count(f => !f.life.invincible));

        DressingSpawner dress = Find<DressingSpawner>();
        // An explosion at the head every quarter second, at most 20, until the health is gone.
        for (int i = 0; i < 20 && health.ALIVE; i++)
        {
            dress.Explosion(attacks.transform.position);
            World.Run(0.25f);
        }
        Assert.True(attacks == null && Find<DeathBossCarcass>().ACTIVE, "the head is gone and its carcass took its place");
    }

    [Fact]
    public void SallyTakesTheCameraTheThirdTalkRaisesHealthTheHugHealsAndTheBallGameGivesAnAnkh()
    {
        Load("CaveSally", "1 space");
        Player player = GameControls.player;
        CameraBrain cam = Find<CameraBrain>();
        Vector2 sally = Find<SallyMeetingBrain>().transform.position;
        World.Give<CarryItem>(Prefabs.heads[2]);
        World.Give<CarryItem>(Prefabs.guns[0]);
        Assert.True(cam.enabled);
        player.transform.position = sally + Vector2.left * 6f;
        // Three talks, at 0.5, 1 and 1.4 s. After them the camera is disabled and the gun is gone,
        // but the head's maximum is still 3.
        World.Run(2f, "0.5 x", "1 x", "1.4 x");
        Assert.False(cam.enabled);
        Assert.False(player.HASGUN);
        Assert.Equal(3, player.head.life.MAXHEALTH);
        World.Run(0.5f, "0.2 x");
        // The next x press raises the maximum to 4 and also fills the head to 4.
        Assert.Equal(4, player.head.life.MAXHEALTH);
        Assert.Equal(4, player.head.life.HEALTH);

        player.head.life.Hurt(Vector2.up);
        // Hurt first, so the walk toward her must drop one more heart.
        int hearts = Count<HeartDrop>();
        World.Run(2f, "0 right 1.5");
        Assert.Equal(hearts + 1, Count<HeartDrop>());

        player.transform.position = sally + Vector2.left * 6f;
        World.Give<CarryItem>(Prefabs.backpacks[4]);
        World.Run(0.5f, "0.2 c");
        Assert.NotNull(Find<SallyBall>());
        // Nine f presses, 0.1 s apart and 0.05 s each, then z at 1 s held for 0.3 s.
        World.Run(1.2f, Enumerable.Range(0, 9).Select(i => i * 0.1f + " f 0.05").Append("1 z 0.3").ToArray());
        World.Run(2f);
        Assert.Null(Find<SallyBall>());
        // The ball is gone and an ankh backpack exists.
        Assert.Contains(Object.FindObjectsOfType<Backpack>(), b => b.mType == Backpack.Type.ankh);
    }

    [Fact]
    public void TheBallMeetsSallysFaceAndEachHitCounts()
    {
        Load("CaveSally", "1 space");
        WhaleFace face = Find<WhaleFace>();
        GameControls.player.transform.position = face.transform.position + new Vector3(-5f, 0f);
        World.Give<CarryItem>(Prefabs.backpacks[4]);
        World.Run(0.5f, "0.2 c");
        PhysicsObject ball = Find<SallyBall>().GetComponent<PhysicsObject>();
        // Thrown at her face from the left, above the player: the third hit surprises her.
        for (int i = 0; i < 3; i++)
        {
            // The ball is placed 2 left of and 1 above her face and thrown right at 10, three
            // times, each given 0.3 s to hit.
            ball.transform.position = face.transform.position + new Vector3(-2f, 1f);
            ball.VELOCITY = Vector2.right * 10f;
            World.Run(0.3f);
        }
        Assert.Equal(WhaleFace.SallyEmotions.surprised, face.emotions);
    }

    [Fact]
    public void DeathSpeaksAndWaitsForTheAnswersThenChasesAndItsCatchLoadsTheNextLevel()
    {
        Load("DownSally");
        World.Run(0.5f, "0.1 space");
        DeadSallyDeath death = Find<DeadSallyDeath>();
        Vector2 start = death.transform.position;
        Assert.True(GameControls.player.controllable);
        // Keeps the player below-left of Death while the three answers are pressed.
        GameControls.player.transform.position = start + new Vector2(-6f, -2.5f);
        // Unanswered, Death would set off 3 s after its first line.
        World.Run(4.5f, "0.3 x", "1 x", "2.2 x");
        // Death has not moved, because answering within the 4.5 s kept it waiting.
        Assert.Equal(start, (Vector2)death.transform.position);
        World.Run(5f);
        // Five seconds later the chase has caught the player and DeadLand is loaded.
        Assert.Equal("DeadLand", World.Scene);
    }

    [Fact]
    public void AnIntroPlaysAfterTheNextLoadWithoutInputOrHudTillAKeyAfterHalfASecondSkipsIt()
    {
        Load("MeetingSally");
        // As Sally's tree does when a head has been held: a new game, with the intro queued.
        CurrentLevelCounter.StartNewGame("none", false);
        IntroLoaderBrain.SetIntro(Prefabs.sallyCutscene);
        // Waits up to 1 s, in 0.05 s steps, for the cutscene to start after the next load.
        for (int i = 0; i < 20 && !CutsceneManager.CUTSCENE; i++) World.Run(0.05f);
        Assert.True(CutsceneManager.CUTSCENE);
        Assert.False(PlayerControls.allowInput || GameSettings.SHOWHUD);
        // The x at 0.1 s falls in the first half second and must not skip.
        World.Run(0.4f, "0.1 x");
        World.Run(1f);
        Assert.True(CutsceneManager.CUTSCENE, "a key in the first half second does not skip");
        // An x after the first half second skips the cutscene, removes the CutsceneManager, and
        // gives back both input and HUD.
        World.Run(2f, "0 x");
        Assert.False(CutsceneManager.CUTSCENE);
        Assert.Null(Find<CutsceneManager>());
        Assert.True(PlayerControls.allowInput && GameSettings.SHOWHUD);
    }

    [Fact]
    public void AchievementsWithoutSteamTakeTheUninitialisedPathWithoutAnException()
    {
        // World.Logged returns the log lines written while the action runs.
        List<string> log = World.Logged(() =>
        {
            Load("CaveSally");
            // Five kills with no enemy given, then an achievement, all without Steam initialised.
            for (int i = 0; i < 5; i++) StateSaver.AddKill(null, 1);
            SteamHandler.SetAchievement("beat_death");
            World.Run(1.2f);
        });
        Assert.Contains("can't get callbacks, not initialized", log);
        Assert.DoesNotContain(log, l => l.Contains("Exception"));
    }
}
