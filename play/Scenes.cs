using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Table;

/// <summary>
/// The scene table: for each scene name the scripts load, the root objects that scene holds, with
/// their components and the inspector fields the scripts read. Names match without case, since
/// SplashScreen loads "menu" and every other script "Menu".
/// </summary>
public static partial class Scenes
{
    /// <summary>The scene a run starts in when none is named.</summary>
    public const string First = "Splash";

    static readonly Dictionary<string, Action> table = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);

    static Scenes()
    {
        table["Splash"] = Splash;
        table["Menu"] = MainMenu;
        AddMenus();
        AddWorlds();
        AddStory();
        AddBosses();
    }

    // Each part of the table adds its scenes.
    static partial void AddMenus();
    static partial void AddWorlds();
    static partial void AddStory();
    static partial void AddBosses();
    /// <summary>The level's DressingSpawner, with its prefabs.</summary>
    static partial void Dressing();

    public static bool Has(string name) { return table.ContainsKey(name); }

    /// <summary>The project's layer collision matrix. Layer 18 has no name: the scripts put their
    /// water probes (and popped hatches) on it, and it meets only water, so a trigger body passes
    /// through rock. Pickups, and the props that only lie about (on Ignore Raycast), meet only the
    /// level's surfaces: the scripts take them, and bop the player, by distance. Sally's face (on
    /// TransparentFX) meets only layer 0, her ball's.</summary>
    public static void CollisionMatrix()
    {
        int[] surfaces = { LayerMask.NameToLayer("Ground"), LayerMask.NameToLayer("Wall"), LayerMask.NameToLayer("Roof") };
        for (int layer = 0; layer < 32; layer++)
        {
            Physics2D.IgnoreLayerCollision(18, layer, layer != LayerMask.NameToLayer("Water"));
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Pickup"), layer, System.Array.IndexOf(surfaces, layer) < 0);
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Raycast"), layer, System.Array.IndexOf(surfaces, layer) < 0);
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("TransparentFX"), layer, layer != 0);
        }
    }

    /// <summary>Builds the named scene's root objects; SceneManager calls it on each load.</summary>
    public static void Build(string name)
    {
        if (table.TryGetValue(name, out Action build)) build();
        else Debug.Log("no scene named " + name + " in the scene table");
    }

    // ---- the objects every scene holds ----

    /// <summary>The camera; CameraBrain reads the SceneTransition that a StateSaver makes, so a
    /// scene without one has no CameraBrain. No script finds ScreenShotCapture: it only reads its
    /// key, so it rides on the camera that every scene has.</summary>
    static void Camera(bool paused = false, bool canpause = true, bool brain = true)
    {
        GameObject cam = Obj("Main Camera").Tagged("MainCamera").At(0f, 0f)
            .With<UnityEngine.Camera>(c => c.orthographicSize = 5f)
            .With<AudioListener>();
        if (brain) cam.With<CameraBrain>();
        cam.With<CAM>()
            .With<GameControls>(g => { g.inputPromptPrefab = Prefabs.inputPrompt; g.gameispaused = paused; g.canpause = canpause; })
            .With<CheatBrain>()
            .With<ScreenShotCapture>();
    }

    static void Settings(LevelSettings.TileSet tiles = LevelSettings.TileSet.Hellven)
    {
        Obj("GameSettings").With<GameSettings>(s =>
        {
            s.surfacemask = LayerMask.GetMask("Ground", "Wall");
            s.groundmask = LayerMask.GetMask("Ground");
            s.wallmask = LayerMask.GetMask("Wall");
            s.roofmask = LayerMask.GetMask("Roof");
            s.linemask = LayerMask.GetMask("Line");
            s.agentmask = LayerMask.GetMask("Agent");
            s.playermask = LayerMask.GetMask("Agent");
            s.enemymask = LayerMask.GetMask("Enemy");
            s.pickupmask = LayerMask.GetMask("Pickup");
            s.bulletmask = LayerMask.GetMask("Bullet");
        });
        Obj("LevelSettings").With<LevelSettings>(l => l.tileSet = tiles);
    }

    static void Items()
    {
        Obj("PlayerItemSpawner").With<PlayerItemSpawner>(p =>
        {
            p.lockedheads.AddRange(Prefabs.heads);
            p.lockedguns.AddRange(Prefabs.guns);
            p.lockedbackpacks.AddRange(Prefabs.backpacks);
        });
    }

    static void Particles()
    {
        // A pool of 100, the size DPrtcls's comment gives.
        Obj("Particles").With<DPrtcls>(d => { d.particlePrefab = Prefabs.particle; d.poolSize = 100; }).With<ParticleBank>();
    }

    /// <summary>Five stems: ambience, three layers and the invincible layer.</summary>
    static void Music()
    {
        Obj("Music").With<StemHandler>(s =>
        {
            for (int i = 0; i < 5; i++) s.stems.Add(new AudioClip { name = "stem" + i, length = 60f });
        });
    }

    /// <summary>The run's state; it survives scene loads and spawns the player.</summary>
    static void State(bool spawnPlayer)
    {
        Obj("StateSaver")
            .With<ColorSchemeManager>()
            .With<ComboCounter>()
            .With<CurrentLevelCounter>()
            .With<StateSaver>(s => { s.pre_player = Prefabs.player; s.spawnPlayer = spawnPlayer; })
            .With<HUDCombo>();
    }

    /// <summary>The objects every level holds; the StateSaver comes last, as it spawns the player.</summary>
    static void Level(LevelSettings.TileSet tiles = LevelSettings.TileSet.Hellven)
    {
        Camera();
        Settings(tiles);
        Items();
        Particles();
        Music();
        Hud();
        Obj("MenuCreator").With<MenuCreator>(m => { m.inGameMenuPrefab = Prefabs.inGameMenu; m.gonnerLogo = Prefabs.gonnerLogo; });
        Dressing();
        State(spawnPlayer: true);
    }

    static void Hud()
    {
        GameObject hud = Canvas();
        Ui("score", hud).With<Text>().With<ScoreDisplayBehaviour>();
        Ui("prompt", hud).With<Text>().With<InputPromptText>();
    }

    static GameObject Canvas()
    {
        return Ui("Canvas").With<UnityEngine.Canvas>();
    }

    static GameObject Logo(float x, float y)
    {
        return Obj("logo").With<LogoContainer>(l => { l.x = x; l.y = y; });
    }

    /// <summary>A menu page: its buttons are its children.</summary>
    static GameObject Page(GameObject canvas, string name, bool active)
    {
        return Ui(name, canvas).With<CanvasRenderer>().With<Menu>(m => m.active = active);
    }

    /// <summary>A button with its text key, hooked as the inspector would hook onPressed.</summary>
    static Button Btn(GameObject page, string key, UnityEngine.Object target = null, string method = null, object arg = null)
    {
        Button b = Ui(key, page).With<Text>().With<Button>(x => x.textKey = key).Get<Button>();
        if (target != null) b.onPressed.AddPersistentListener(target, method, arg);
        return b;
    }

    // ---- the scenes ----

    static void Splash()
    {
        Camera(brain: false);
        Music();
        GameObject canvas = Canvas();
        Text top = Ui("top text", canvas).With<Text>().Get<Text>();
        Text bottom = Ui("bottom text", canvas).With<Text>().Get<Text>();
        LogoContainer[] logos = { Logo(0.5f, 0.3f).Get<LogoContainer>(), Logo(0.5f, 0.3f).Get<LogoContainer>(), Logo(0.5f, 0.3f).Get<LogoContainer>() };
        GameObject splash = Obj("SplashScreen").With<SplashScreen>(s => { s.logos = logos; s.topText = top; s.bottomText = bottom; });
        Obj("fade", splash).With<SpriteRenderer>();
    }

    static void MainMenu()
    {
        Camera(paused: true, canpause: false);
        Settings();
        Items();
        Particles();
        Music();
        State(spawnPlayer: false);
        Obj("MainMenuScreen").With<MainMenuScreen>();
        Logo(0.5f, 0.3f);
        // The title backdrop. Its size is a free choice: 20 by 13 cells of 1.5 units cover the
        // menu camera's view (CAM's size 7.9, about 28 by 16 units at 16:9).
        Obj("IconGrid").With<IconGrid>(g => { g.width = 10; g.height = 6; });

        GameObject canvas = Canvas();
        GameObject main = Page(canvas, "MainMenu", true).With<MenuFunctions>().With<MainMenuStuff>();
        GameObject options = Page(canvas, "Options", false).With<OptionsMenu>();
        // GraphicsOptions relocalizes its whole Menu, which would undo OptionsMenu's captions, so it
        // has a page of its own under Options.
        GameObject graphics = Page(canvas, "Graphics", false).With<GraphicsOptions>();
        GameObject showcase = Page(canvas, "ShowcaseSettings", false).With<CheatMenu>();
        Menu mainMenu = main.Get<Menu>();
        MenuFunctions functions = main.Get<MenuFunctions>();

        main.Get<MainMenuStuff>().newgamebtn = Btn(main, "new game", main.Get<MainMenuStuff>(), "StartGame");
        Btn(main, "options", mainMenu, "SwitchMenu", options.Get<Menu>());
        Btn(main, "showcase settings", mainMenu, "SwitchMenu", showcase.Get<Menu>());
        Btn(main, "highscores", functions, "LoadLevel", "Highscores");
        Btn(main, "credits", functions, "LoadLevel", "Credits");
        Btn(main, "quit", functions, "QuitApplication");

        OptionsMenu o = options.Get<OptionsMenu>();
        o.master_btn = Btn(options, "master volume");
        o.music_btn = Btn(options, "music");
        o.sfx_btn = Btn(options, "sfx");
        o.sc_btn = Btn(options, "screenshake");
        o.interfaceButton = Btn(options, "interface position");
        o.languagebutton = Btn(options, "language");
        o.resetSaveButton = Btn(options, "reset save");
        Btn(options, "graphics", options.Get<Menu>(), "SwitchMenu", graphics.Get<Menu>());
        Btn(options, "back", options.Get<Menu>(), "SwitchMenu", mainMenu);

        // GraphicsOptions writes these captions itself, so they keep no key.
        GraphicsOptions g = graphics.Get<GraphicsOptions>();
        g.resolutionbtn = Btn(graphics, "[NO_KEY]");
        g.fullscreenbtn = Btn(graphics, "[NO_KEY]");
        Btn(graphics, "back", graphics.Get<Menu>(), "SwitchMenu", options.Get<Menu>());

        CheatMenu c = showcase.Get<CheatMenu>();
        c.gamescombutton = Btn(showcase, "[NO_KEY]");
        c.levelpoolbutton = Btn(showcase, "[NO_KEY]");
        c.unlockbutton = Btn(showcase, "[NO_KEY]");
        Btn(showcase, "back", showcase.Get<Menu>(), "SwitchMenu", mainMenu);
    }
}
