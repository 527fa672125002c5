using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays Unity's part. It builds the first scene, runs frames at 60 a second of game
/// time, presses the keys of a keys file and prints what happens.
/// Usage: play [scene] [--keys FILE] [--seconds N] [--seed N] [--trace]
/// </summary>
public static class Program
{
    /// <summary>One press: the time in seconds, the key's Unity name and how long it is held.</summary>
    public struct Press { public float at; public string key; public float hold; }

    public static int Main(string[] args)
    {
        string scene = Scenes.First, keysFile = null;
        float seconds = 30f;
        int seed = 1;
        bool trace = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--keys") keysFile = args[++i];
            else if (args[i] == "--seconds") seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
            else if (args[i] == "--seed") seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
            else if (args[i] == "--trace") trace = true;
            else if (!args[i].StartsWith("--")) scene = args[i];
            else { Console.Error.WriteLine("usage: play [scene] [--keys FILE] [--seconds N] [--seed N] [--trace]"); return 2; }
        }
        if (!Scenes.Has(scene)) { Console.Error.WriteLine("no scene named " + scene); return 2; }
        List<Press> presses = keysFile == null ? new List<Press>() : ReadKeys(File.ReadAllLines(keysFile));

        Debug.sink = line => Console.WriteLine(Stamp() + line);
        Text.changed = (text, value) => changedTexts.Add(text);
        Start(seed);
        if (trace) Traced();
        Run(scene, presses, seconds);
        Console.WriteLine(Stamp() + "end in scene " + SceneManager.GetActiveScene().name);
        Console.WriteLine(Summary());
        return 0;
    }

    // The texts changed in a frame, printed once at its end where their text differs from the last
    // printed, so a label a script rewrites and restores within a frame shows once.
    static readonly HashSet<Text> changedTexts = new HashSet<Text>();
    static readonly Dictionary<Text, string> printedTexts = new Dictionary<Text, string>();

    static void PrintTexts()
    {
        foreach (Text t in changedTexts)
        {
            if (t == null || printedTexts.TryGetValue(t, out string old) && old == t.text) continue;
            printedTexts[t] = t.text;
            Console.WriteLine(Stamp() + "text: " + t.text);
        }
        changedTexts.Clear();
    }

    static string Stamp() { return "[" + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + "] "; }

    public static List<Press> ReadKeys(IEnumerable<string> lines)
    {
        var list = new List<Press>();
        foreach (string line in lines)
        {
            string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length < 2 || p[0].StartsWith("#")) continue;
            // A key name may have a space in it ("left shift"): the hold is the last word.
            float hold = 0.1f;
            bool hasHold = p.Length > 2 && float.TryParse(p[p.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out hold);
            if (!hasHold) hold = 0.1f;
            string key = string.Join(" ", p.Skip(1).Take(p.Length - (hasHold ? 2 : 1)));
            list.Add(new Press { at = float.Parse(p[0], CultureInfo.InvariantCulture), key = key, hold = hold });
        }
        return list;
    }

    /// <summary>Seeds Random, reads the kept screen settings and language, builds the prefabs and
    /// hands the scene table to the SceneManager.</summary>
    public static void Start(int seed)
    {
        UnityEngine.Random.InitState(seed);
        Screen.Load();
        Language.Load();
        if (Prefabs.player == null) Prefabs.Build();
        Scenes.CollisionMatrix();
        SceneManager.builder = Scenes.Build;
        SceneManager.loaded = name => Debug.Log("scene " + name + " loaded");
    }

    /// <summary>Called after each frame (the trace).</summary>
    public static Action afterFrame;

    /// <summary>Loads the scene (if one is named), then runs frames until the time is up or the
    /// game quits.</summary>
    public static void Run(string scene, List<Press> presses, float seconds)
    {
        if (scene != null) SceneManager.LoadNow(scene);
        float start = Time.unscaledTime;
        var held = new List<Press>();
        while (Time.unscaledTime - start < seconds && !Engine.quitRequested)
        {
            float t = Time.unscaledTime - start;
            foreach (Press p in presses.Where(p => p.at <= t && !held.Contains(p)).ToList())
            {
                Input.Press(p.key);
                held.Add(p);
                presses.Remove(p);
            }
            foreach (Press p in held.Where(p => p.at + p.hold <= t).ToList())
            {
                Input.Release(p.key);
                held.Remove(p);
            }
            Engine.Frame();
            PrintTexts();
            afterFrame?.Invoke();
        }
        // What is still held is let go when the run ends.
        foreach (Press p in held) Input.Release(p.key);
        if (Engine.quitRequested) Debug.Log("the game quit");
    }

    /// <summary>Every quarter second of game time, a line with the player's state and what the HUD
    /// shows, when it changed.</summary>
    static void Traced()
    {
        string last = null;
        float next = 0f;
        Player watched = null;
        var bubbles = new HashSet<SpeechSubjectBubble>();
        afterFrame = () =>
        {
            Player p = GameControls.player;
            if (p != null && p != watched && p.plat != null)
            {
                // The brain's own events, as they happen.
                watched = p;
                PlatformerBrain b = p.plat;
                b.OnJumped += () => Console.WriteLine(Stamp() + (b.grounded ? "jump" : "coyote jump: " + b.airtime.ToString("0.00", CultureInfo.InvariantCulture) + " s after leaving the ground"));
                b.OnDoubleJumped += () => Console.WriteLine(Stamp() + "double jump");
                b.OnWallJumped += () => Console.WriteLine(Stamp() + "wall jump");
                b.OnHitWall += () => Console.WriteLine(Stamp() + "on the wall");
                b.OnLanded += () => Console.WriteLine(Stamp() + "landed");
            }
            // The emote bubbles the scripts show over a speaker (talks, answers, Death's speech).
            foreach (SpeechSubjectBubble bubble in UnityEngine.Object.FindObjectsOfType<SpeechSubjectBubble>())
                if (bubbles.Add(bubble))
                    Console.WriteLine(Stamp() + "speech bubble " + (p != null && ((Vector2)bubble.transform.position - p.POSITION).magnitude < 2.5f ? "by the player"
                        : "at (" + F(bubble.transform.position.x) + ", " + F(bubble.transform.position.y) + ")"));
            if (Time.unscaledTime < next) return;
            next = Time.unscaledTime + 0.25f;
            string line = State();
            if (line != null && line != last) Console.WriteLine(Stamp() + line);
            last = line;
        };
    }

    /// <summary>The player's state, the run's counts, the HUD's lit pieces and the camera.</summary>
    public static string State()
    {
        Player p = GameControls.player;
        if (p == null || p.plat == null || p.plat.body == null || p.life == null) return null;
        var inv = CultureInfo.InvariantCulture;
        string F(float v) { return v.ToString("0.0", inv); }
        string how = p.life.DEAD ? "dead" : p.WRECKED ? "wrecked" : p.plat.GROUNDED ? "ground" : p.plat.ONWALL ? "wall" : "air";
        if (p.ISDUCKING) how += " ducking";
        if (p.ISTALL) how += " stretching";
        var l = new List<string>();
        l.Add("player (" + F(p.POSITION.x) + ", " + F(p.POSITION.y) + ") v (" + F(p.plat.VELOCITY.x) + ", " + F(p.plat.VELOCITY.y) + ") " + how + ", hp " + p.life.HEALTH);
        if (p.HASHEAD) l.Add(Bare(p.head.name) + " " + p.head.life.HEALTH + "/" + p.head.life.MAXHEALTH);
        if (p.HASGUN) l.Add(Bare(p.gun.name) + " " + p.gun.AMMO + "/" + p.gun.MAXAMMO);
        if (p.HASBACKPACK) l.Add(Bare(p.backpack.name) + (p.backpack.ACTIVATED ? " on" : p.backpack.CANUSE ? " ready" : " charging"));
        EnemyBrain[] enemies = UnityEngine.Object.FindObjectsOfType<EnemyBrain>().Where(e => e.realEnemy && !e.life.DEAD).ToArray();
        EnemyBrain near = enemies.OrderBy(e => (e.POSITION - p.POSITION).sqrMagnitude).FirstOrDefault();
        if (near != null) l.Add(enemies.Length + " enemies, nearest " + Bare(near.name) + " at (" + F(near.POSITION.x) + ", " + F(near.POSITION.y) + ") hp " + near.life.HEALTH);
        // The bosses' healths: the robot king, its hatches left on, Death, the cave bosses and snakes.
        var bosses = new List<string>();
        foreach (RobotKing k in UnityEngine.Object.FindObjectsOfType<RobotKing>())
            bosses.Add("king hp " + k.life.HEALTH + ", hatches " + k.GetComponentsInChildren<RobotKingHatch>().Count(h => h.gameObject.layer != 18));
        foreach (DeathBossHealth d in UnityEngine.Object.FindObjectsOfType<DeathBossHealth>()) bosses.Add("death hp " + d.HEALTH);
        foreach (CaveBoss c in UnityEngine.Object.FindObjectsOfType<CaveBoss>()) bosses.Add("caveboss hp " + c.GetComponent<LifeShit>().HEALTH);
        foreach (ChaserSnake s in UnityEngine.Object.FindObjectsOfType<ChaserSnake>()) bosses.Add("snake hp " + s.GetComponent<LifeShit>().HEALTH);
        if (bosses.Count > 0) l.Add("bosses: " + string.Join(", ", bosses));
        if (Time.timeScale < 0.995f) l.Add("time scale " + Program.F(Time.timeScale));
        if (CutsceneManager.CUTSCENE) l.Add("cutscene playing");
        if (!PlayerControls.allowInput) l.Add("input off");
        if (!GameSettings.SHOWHUD) l.Add("hud off");
        if (UnityEngine.Object.FindObjectOfType<InputPrompt>() != null && InputPrompt.SHOWING)
            l.Add("prompt " + (InputPrompt.SHOOTSHOWING ? "X" : InputPrompt.RELOADSHOWING ? "B" : "A"));
        if (StateSaver.inst != null)
            l.Add("kills " + StateSaver.inst.killcount + ", combo " + StateSaver.COMBO.CURRENT + ", runes " + StateSaver.RUNECOUNT + ", score " + StateSaver.SCORE_INT);
        var hud = new List<string>();
        if (p.HASHEAD) hud.Add("hearts " + Lit(UnityEngine.Object.FindObjectsOfType<HUDHeart>().Where(h => h.head == p.head)));
        if (p.HASGUN) hud.Add("bullets " + Lit(UnityEngine.Object.FindObjectsOfType<HUDAmmoBullet>().Where(b => b.gun == p.gun)));
        if (p.HASBACKPACK)
        {
            HUDBackpackAmmo icon = UnityEngine.Object.FindObjectsOfType<HUDBackpackAmmo>().FirstOrDefault(b => b.pack == p.backpack);
            if (icon != null) hud.Add("pack icon " + icon.GetComponentInChildren<SCON>().Scale.x.ToString("0.0", inv));
        }
        hud.Add("skulls " + Lit(UnityEngine.Object.FindObjectsOfType<HUDStreakSkull>()));
        l.Add("hud: " + string.Join(" ", hud));
        if (Camera.main != null) l.Add("camera (" + F(Camera.main.transform.position.x) + ", " + F(Camera.main.transform.position.y) + ")");
        return string.Join("; ", l);
    }

    static string Bare(string name) { return name.Replace("(Clone)", ""); }

    /// <summary>"lit/all" of HUD pieces, by their own filled flag.</summary>
    static string Lit<T>(IEnumerable<T> pieces)
    {
        var field = typeof(T).GetField("filled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var list = pieces.ToList();
        return list.Count(x => (bool)field.GetValue(x)) + "/" + list.Count;
    }

    /// <summary>The end state: root objects, and the player's place, health and gear.</summary>
    public static string Summary()
    {
        var lines = new List<string>();
        var roots = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null).Select(g => g.name);
        lines.Add("root objects: " + string.Join(", ", roots.Distinct()));
        if (StateSaver.inst != null)
            lines.Add("level index " + StateSaver.LEVELINDEX + ", difficulty " + CurrentLevelCounter.DIFFICULTY + ", kills " + StateSaver.inst.killcount
                + ", runes " + StateSaver.RUNECOUNT + ", score " + StateSaver.SCORE_INT);
        OnlyState(lines);
        Player player = GameControls.player;
        if (player == null) lines.Add("no player");
        else
        {
            LifeShit life = player.GetComponent<LifeShit>();
            lines.Add("player at " + (Vector2)player.transform.position + ", health " + life.HEALTH + (life.DEAD ? " (dead)" : ""));
            lines.Add("gear: head " + (player.head != null ? player.head.name : "none") + ", gun "
                + (player.gun != null ? player.gun.name : "none") + ", backpack " + (player.backpack != null ? player.backpack.name : "none"));
        }
        return string.Join(Environment.NewLine, lines);
    }

    static string F(float v) { return v.ToString("0.00", CultureInfo.InvariantCulture); }

    /// <summary>What is only state: the stems' volumes and the listener's filters, the effect each
    /// sound source last played, the particles playing (the pool's and ParticleBank's), the camera,
    /// the logos, the icon grid's icons and the level's surfaces.</summary>
    static void OnlyState(List<string> lines)
    {
        StemHandler music = UnityEngine.Object.FindObjectOfType<StemHandler>();
        if (music != null)
        {
            var lowpass = UnityEngine.Object.FindObjectOfType<AudioLowPassFilter>();
            var distortion = UnityEngine.Object.FindObjectOfType<AudioDistortionFilter>();
            lines.Add("music: " + string.Join(", ", music.GetComponents<AudioSource>().Select(s => s.clip.name + " " + F(s.volume) + (s.isPlaying ? "" : " stopped")))
                + "; low-pass " + (lowpass != null && lowpass.enabled ? lowpass.cutoffFrequency.ToString(CultureInfo.InvariantCulture) : "off")
                + ", distortion " + (distortion != null && distortion.enabled ? F(distortion.distortionLevel) : "off"));
        }
        var effects = UnityEngine.Object.FindObjectsOfType<SFX>().Where(s => s.SOURCE != null && s.SOURCE.clip != null)
            .GroupBy(s => s.SOURCE.clip.name).Select(g => g.Key + " " + F(g.Last().SOURCE.volume) + " pan " + F(g.Last().SOURCE.panStereo)).ToList();
        if (effects.Count > 0) lines.Add("effects last played: " + string.Join(", ", effects));
        var particles = UnityEngine.Object.FindObjectsOfType<DPrtclsObjct>().Where(p => p.ALIVE)
            .GroupBy(p => p.ANIM.BRAIN.CURANIM.name).Select(g => g.Key + " x" + g.Count()).ToList();
        // ParticleBank's particles, by kind; a Particle by its sheet.
        var bank = UnityEngine.Object.FindObjectsOfType<Particle>().Select(p => "particle " + p.scon.SPRITESHEET)
            .Concat(new[] { typeof(PlayerDoubleJumpEffect), typeof(SmokePuff), typeof(BulletShell), typeof(BigSkullSplosion) }
                .SelectMany(t => UnityEngine.Object.FindObjectsOfType(t).Select(o => t.Name)));
        particles.AddRange(bank.GroupBy(n => n).Select(g => g.Key + " x" + g.Count()));
        if (particles.Count > 0) lines.Add("particles playing: " + string.Join(", ", particles));
        UnityEngine.Camera cam = UnityEngine.Camera.main;
        if (cam != null) lines.Add("camera: background " + cam.backgroundColor + ", size " + F(cam.orthographicSize));
        var logos = UnityEngine.Object.FindObjectsOfType<LogoContainer>();
        if (logos.Length > 0)
            lines.Add("logos: " + string.Join(", ", logos.Select(l => l.name + " at (" + F(l.x) + ", " + F(l.y) + ") scale " + F(l.transform.localScale.x))));
        IconGrid grid = UnityEngine.Object.FindObjectOfType<IconGrid>();
        if (grid != null) lines.Add("icon grid: " + grid.GetComponentsInChildren<FlickeringColor>().Length + " icons");
        var surfaces = UnityEngine.Object.FindObjectsOfType<SurfaceBrain>();
        if (surfaces.Length > 0)
            lines.Add("surfaces: " + surfaces.Count(s => s.ISGROUND) + " ground, " + surfaces.Count(s => s.ISWALL) + " wall");
    }
}
