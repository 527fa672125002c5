/*
 * Checks the audio stems, sound effects, pooled particles, explosions, tile and colour themes and
 * the showcase tools by loading scenes through World, running frames with scripted key presses and
 * then reading the engine's objects. Each test starts from World.Load or World.Cave, so no state
 * carries from one test to the next. Volumes are asserted after rounding, because they are
 * settings products that change over frames.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The music stems, sound effects, particles, colour themes and the showcase tools.</summary>
public class ToolsTests
{
    /// <summary>
    /// Returns every AudioSource on the first StemHandler found, and the tests below pick stems by
    /// their index in this array.
    /// </summary>
    static AudioSource[] Stems() { return Object.FindObjectOfType<StemHandler>().GetComponents<AudioSource>(); }

    [Fact]
    public void ASallyLevelPlaysAmbienceAndItsLayerAtTheSettingsVolume()
    {
        World.Load("IntroSally");
        GameSettings.SETTINGS.music = 0.5f;
        GameSettings.SETTINGS.master = 0.8f;
        World.Run(3f);
        AudioSource[] s = Stems();
        Assert.All(s, x => Assert.True(x.isPlaying && x.loop));
        // The settings give 0.5 squared times 0.8 squared, which is 0.25 × 0.64 = 0.16, for stems
        // 0 and 2, with the rest silent. Rounding to hundredths keeps float noise out of the
        // comparison.
        Assert.Equal(new[] { 0.16f, 0f, 0.16f, 0f, 0f }, s.Select(x => Mathf.Round(x.volume * 100f) / 100f));
    }

    [Fact]
    public void AComboOfTenLocksTheMusicToTheInvincibleLayerAndDistortsItUntilItEnds()
    {
        World.Cave();
        for (int i = 0; i < 10; i++) StateSaver.COMBO.AddKill(null, 1);
        World.Run(0.5f);
        // Rounding to whole numbers checks only which stems are fully up: stems 0 and 4 are at 1
        // and the others are at 0.
        Assert.Equal(new[] { 1f, 0f, 0f, 0f, 1f }, Stems().Select(x => Mathf.Round(x.volume)));
        AudioDistortionFilter d = Object.FindObjectOfType<AudioDistortionFilter>();
        Assert.True(d.enabled);
        Assert.Equal(0.2f, d.distortionLevel, 3);
        // Logged captures the lines logged during EndCombo and the second of frames after it, so
        // the realign message can be checked.
        List<string> log = World.Logged(() => { StateSaver.COMBO.EndCombo(); World.Run(1f); });
        Assert.Contains("realigning stems", log);
        Assert.False(d.enabled);
        Assert.Equal(0f, Stems()[4].volume, 2);
    }

    [Fact]
    public void PausingALevelLowersTheLowPassButThePausedMenuDoesNot()
    {
        World.Cave();
        World.Run(2f, "0 escape");
        // The escape press at time 0 gives the 2 s run time for the cutoff to settle between 1100
        // and 1200.
        Assert.InRange(Object.FindObjectOfType<AudioLowPassFilter>().cutoffFrequency, 1100f, 1200f);
        World.Load("Menu");
        World.Run(2f);
        Assert.True(GameControls.PAUSED);
        // The Menu scene reports PAUSED, yet its cutoff stays near the top of the audible range.
        Assert.InRange(Object.FindObjectOfType<AudioLowPassFilter>().cutoffFrequency, 20000f, 22000f);
    }

    [Fact]
    public void DeathSlowsTheStemsWithTheirFadeAndTheNextLevelBringsThemBack()
    {
        World.Cave();
        GameControls.player.Hurt(Vector2.up);
        World.Run(1f);
        AudioSource layer = Stems()[2];
        Assert.InRange(layer.volume, 0.05f, 0.9f);
        // Pitch is asserted to match volume to 3 places, so the slowdown follows the same fade
        // curve.
        Assert.Equal(layer.volume, layer.pitch, 3);
        // The key times count from the start of this run, which presses space and then return
        // twice to leave the level.
        World.Run(6f, "3 space", "4 return", "5 return");
        Assert.NotEqual("Cave", World.Scene);
        // Skip(1) leaves stem 0 out of the pitch check.
        Assert.All(Stems().Skip(1), x => Assert.Equal(1f, x.pitch));
    }

    [Fact]
    public void AJumpPlaysItsEffectAtSfxSquaredTimesMasterSquaredPannedByScreenPlace()
    {
        World.Cave();
        GameSettings.SETTINGS.sfx = 0.5f;
        GameSettings.SETTINGS.master = 0.8f;
        World.Run(0.1f, "0 z");
        SFX jump = Object.FindObjectsOfType<SFX>().Single(s => s.SOURCE.isPlaying && s.SOURCE.clip.name == "sfx_jump");
        Assert.Equal("Detached SFX container", jump.transform.parent.name);
        Assert.Equal(0.16f, jump.SOURCE.volume, 3);
        float screenX = Camera.main.WorldToScreenPoint(jump.transform.position).x;
        // The formula maps the screen's left edge, centre and right edge (x = 0, width/2 and
        // width) to -1, 0 and +1, checked to one decimal place.
        Assert.Equal(screenX * 2f / Screen.width - 1f, jump.SOURCE.panStereo, 1);
    }

    [Fact]
    public void PooledParticlesWaitForThePoolThenPlayToTheirEndAndGoBack()
    {
        World.Load("Cave");
        World.Run(0.2f);
        SCON scon = GameControls.player.scon;
        // Only 0.2 s after load, the pool is not ready, so Spawn returns null and no pooled object
        // is alive.
        Assert.Null(DPrtcls.Spawn(DPrtcls.Type.blood, Vector2.zero, scon));
        Assert.DoesNotContain(Object.FindObjectsOfType<DPrtclsObjct>(), p => p.ALIVE);
        World.Run(1f);
        DPrtclsObjct boom = DPrtcls.Spawn(DPrtcls.Type.bigexplosion, Vector2.zero, scon);
        DPrtclsObjct note = DPrtcls.Spawn(DPrtcls.Type.musicnote, Vector2.zero, scon);
        SpriteRenderer ren = boom.GetComponentInChildren<SpriteRenderer>();
        Assert.Equal("sprites_133", ren.sprite.name);
        World.Run(0.2f);
        // 0.2 s later the sprite has moved from frame 133 to frame 136.
        Assert.Equal("sprites_136", ren.sprite.name);
        World.Run(0.4f);
        Assert.False(boom.ALIVE);
        // After 0.6 s in total the explosion has gone back to the pool with zero scale, while the
        // longer music note is still alive until the 1.6 s check.
        Assert.Equal(Vector3.zero, boom.transform.localScale);
        Assert.True(note.ALIVE);
        World.Run(1f);
        Assert.False(note.ALIVE);
    }

    [Fact]
    public void AnExplosionHurtsWhatIsNearPuffsSmokeAndLeavesAtItsLastFrame()
    {
        World.Cave();
        EnemyBrain goblin = Object.FindObjectsOfType<EnemyBrain>().First(e => e.name.StartsWith("goblin"));
        int health = goblin.life.HEALTH;
        DressingSpawner.PLEASE.Explosion(goblin.POSITION);
        World.Run(0.3f);
        // The blast counts if it either kills the goblin or lowers its health.
        Assert.True(goblin.life.DEAD || goblin.life.HEALTH < health);
        Assert.NotEmpty(Object.FindObjectsOfType<SmokePuff>());
        // The null check on clip keeps a source with no clip from throwing on .name.
        Assert.Contains(Object.FindObjectsOfType<SFX>(), s => s.SOURCE.clip != null && s.SOURCE.clip.name == "sfx_wu perc");
        World.Run(1f);
        Assert.Empty(Object.FindObjectsOfType<Explosion>());

        // Two blasts 0.05 s apart each go off three times in their own place.
        Vector2 a = goblin.POSITION + Vector2.left * 8f, b = goblin.POSITION + Vector2.right * 8f;
        DressingSpawner.PLEASE.Explosion(a);
        World.Run(0.05f);
        DressingSpawner.PLEASE.Explosion(b);
        // The HashSet keeps each Explosion object once, even though it is found again on every
        // frame.
        HashSet<Explosion> booms = new HashSet<Explosion>();
        // Twenty frames of 1/60 s cover about a third of a second after the second blast.
        for (int i = 0; i < 20; i++)
        {
            World.Run(1f / 60f);
            booms.UnionWith(Object.FindObjectsOfType<Explosion>());
        }
        // The blasts are 16 units apart, so a 1-unit radius counts each blast's explosions on
        // their own.
        Assert.Equal(3, booms.Count(x => ((Vector2)x.transform.position - a).magnitude < 1f));
        Assert.Equal(3, booms.Count(x => ((Vector2)x.transform.position - b).magnitude < 1f));
    }

    [Fact]
    public void ALevelsTileSetPicksItsTilesAndTheCameraBackground()
    {
        World.Load("RobotLands");
        World.Run(1f);
        Assert.Equal(LevelSettings.SETTINGS.soppColor, Camera.main.backgroundColor);
        // Sopp is set 5: its 4 floor and 4 wall tiles are line_40 to line_47.
        Assert.NotEmpty(Object.FindObjectsOfType<SurfaceLine>());
        // Substring(5) drops the five-character "line_" prefix, so "line_43" parses to 43, which
        // must fall within 40 to 47.
        Assert.All(Object.FindObjectsOfType<SurfaceLine>(), l =>
            Assert.InRange(int.Parse(l.GetComponent<SpriteRenderer>().sprite.name.Substring(5)), 40, 47));
    }

    [Fact]
    public void AComboPastFiftyRerollsThePaletteAndTheBackground()
    {
        World.Cave();
        Color before = Camera.main.backgroundColor;
        // No frames run after the kills, so the palette and background must change within the
        // AddKill calls.
        for (int i = 0; i < 51; i++) StateSaver.COMBO.AddKill(null, 1);
        Assert.NotEqual(0.5f, ColorSchemeManager.FRIEND);
        Assert.NotEqual(before, Camera.main.backgroundColor);
    }

    [Fact]
    public void LogoKeysPickMoveAndZoomTheLogosRewindTheMusicAndEscapeGoesToTheMenu()
    {
        World.Load("LogoScene");
        World.Run(1f);
        LogoContainer[] logos = Object.FindObjectsOfType<LogoContainer>();
        float x = logos[0].x;
        // The selected logo is the only one scaled above 0.9.
        LogoContainer first = logos.Single(l => l.transform.localScale.x > 0.9f);
        CameraBrain cam = Object.FindObjectOfType<CameraBrain>();
        float zoom = cam.ZOOMTARGET;
        // The number key picks a logo, right is held for 1 s to move the logos and q is held for
        // 0.5 s to zoom.
        World.Run(2f, "0 5", "0.2 right 1", "1.3 q 0.5");
        Assert.NotEqual(first, logos.Single(l => l.transform.localScale.x > 0.9f));
        // Every logo shifts by the same 0.1 from the first logo's starting x.
        Assert.All(logos, l => Assert.Equal(x + 0.1f, l.x, 2));
        Assert.Equal(zoom + 2.5f, cam.ZOOMTARGET, 1);
        World.Run(0.5f, "0 left shift 0.3", "0.1 y");
        // After a 0.5 s run, a music time at or below 0.45 s shows that the stem was rewound and
        // did not keep playing on.
        Assert.InRange(StemHandler.GetSource(0).time, 0f, 0.45f);
        // Sorting the names makes the check independent of the order in which FindObjectsOfType
        // returns objects.
        Assert.Equal(new[] { "gonner logo", "press start" }, logos.Where(l => l.transform.localScale.x > 0.5f).Select(l => l.name).OrderBy(n => n));
        World.Run(2f, "0 escape");
        Assert.Equal("Menu", World.Scene);
    }

    [Fact]
    public void FPressesAndAMouseDragAddGroundThatThePlayerStandsOn()
    {
        World.Load("IntroSally");
        World.Run(2f);
        int before = Object.FindObjectsOfType<SurfaceBrain>().Length;
        World.Run(1f, "0 f", "0.3 f", "0.6 f");
        // Three presses add only two surfaces.
        Assert.Equal(before + 2, Object.FindObjectsOfType<SurfaceBrain>().Length);
        // A keys file cannot move the mouse, so the test places it.
        Vector3 p = GameControls.player.transform.position + new Vector3(0f, 8f);
        GameControls.player.transform.position = p;
        // The drag runs from 0.5 units left of p to 0.5 units right of it, both 0.5 units below,
        // so the new ground lies just under the raised player.
        Input.mousePosition = Camera.main.WorldToScreenPoint(p + new Vector3(-0.5f, -0.5f));
        World.Run(0.05f, "0 mouse 0 1");
        Input.mousePosition = Camera.main.WorldToScreenPoint(p + new Vector3(0.5f, -0.5f));
        Input.Release("mouse 0");
        World.Run(1f);
        Assert.Equal(before + 3, Object.FindObjectsOfType<SurfaceBrain>().Length);
        // The player settles 0.2 units below p, checked to one decimal place.
        Assert.Equal(p.y - 0.2f, GameControls.player.transform.position.y, 1);
    }

    [Fact]
    public void F5WritesAScreenshotNamedByTheDateIntoTheScreenshotsFolder()
    {
        World.Load("Cave");
        string dir = Path.Combine(Application.persistentDataPath, "Screenshots");
        // If the folder does not exist yet, the count starts at 0.
        int before = Directory.Exists(dir) ? Directory.GetFiles(dir).Length : 0;
        World.Run(1f, "0.5 f5");
        // The newest file by write time is taken as the one the f5 press wrote.
        string shot = Directory.GetFiles(dir).OrderBy(File.GetLastWriteTimeUtc).Last();
        Assert.Equal(before + 1, Directory.GetFiles(dir).Length);
        // The file name must end in an underscore, six digits, an underscore, more digits and
        // ".png".
        Assert.Matches(@"_\d{6}_\d+\.png$", shot);
    }
}
