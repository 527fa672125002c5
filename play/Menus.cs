using UnityEngine;
using UnityEngine.UI;
using static Table;

/// <summary>The menu scenes besides the main menu, and the in-game menu prefab.</summary>
public static partial class Scenes
{
    static partial void AddMenus()
    {
        table["Highscores"] = Highscores;
        table["Credits"] = Credits;
    }

    /// <summary>HighscoreMenu runs from its Start and leaves on Cancel, so it is a scene of its own;
    /// the main menu's highscores button loads it.</summary>
    static void Highscores()
    {
        Camera(paused: true, canpause: false);
        Settings();
        Music();
        State(spawnPlayer: false);
        GameObject canvas = Canvas();
        GameObject page = Page(canvas, "Highscores", true)
            .With<HighscoreMenu>(h => h.highscoreTextPrefab = Prefabs.highscoreText)
            .With<LeaderboardHandler>();
        // HighscoreMenu writes this caption itself, so it keeps no key.
        page.Get<HighscoreMenu>().sortSwitchButton = Btn(page, "[NO_KEY]");
    }

    static void Credits()
    {
        Camera();
        Settings();
        Music();
        State(spawnPlayer: false);
        Canvas();
        Obj("CreditsScreen").With<CreditsScreen>(c =>
        {
            c.gonnerlogo = Logo(0.5f, 0.3f).Get<LogoContainer>();
            c.aihlogo = Logo(0.5f, 0.3f).Get<LogoContainer>();
            c.rflogo = Logo(0.5f, 0.3f).Get<LogoContainer>();
            c.textPrefab = Prefabs.creditsText;
        });
    }
}

public static partial class Prefabs
{
    /// <summary>The pause menu and the score menu a level's MenuCreator instantiates.</summary>
    static partial void BuildMenus()
    {
        inGameMenu = Ui("InGameMenu").With<Canvas>();

        GameObject pause = Ui("Pause", inGameMenu).With<CanvasRenderer>().With<Menu>(m => m.active = true).With<MenuFunctions>();
        MenuFunctions functions = pause.Get<MenuFunctions>();
        // The options pages are the pause page's siblings, so the pause page's buttons stay its own;
        // the in-game options leave out the language, reset-save and interface buttons.
        Menu pauseMenu = pause.Get<Menu>();
        GameObject options = Ui("Options", inGameMenu).With<CanvasRenderer>().With<Menu>().With<OptionsMenu>();
        GameObject graphics = Ui("Graphics", inGameMenu).With<CanvasRenderer>().With<Menu>().With<GraphicsOptions>();
        Hook(Ui("resume", pause), "resume", functions, "ResumeGame");
        Hook(Ui("options", pause), "options", pauseMenu, "SwitchMenu", options.Get<Menu>());
        Hook(Ui("restart level", pause), "restart level", functions, "RestartLevel");
        Hook(Ui("exit to menu", pause), "exit to menu", functions, "ExitToMenu");

        OptionsMenu o = options.Get<OptionsMenu>();
        o.master_btn = Hook(Ui("master volume", options), "master volume");
        o.music_btn = Hook(Ui("music", options), "music");
        o.sfx_btn = Hook(Ui("sfx", options), "sfx");
        o.sc_btn = Hook(Ui("screenshake", options), "screenshake");
        Hook(Ui("graphics", options), "graphics", options.Get<Menu>(), "SwitchMenu", graphics.Get<Menu>());
        Hook(Ui("back", options), "back", options.Get<Menu>(), "SwitchMenu", pauseMenu);

        GraphicsOptions g = graphics.Get<GraphicsOptions>();
        g.resolutionbtn = Hook(Ui("resolution", graphics), "[NO_KEY]");
        g.fullscreenbtn = Hook(Ui("fullscreen", graphics), "[NO_KEY]");
        Hook(Ui("back", graphics), "back", graphics.Get<Menu>(), "SwitchMenu", options.Get<Menu>());

        GameObject score = Ui("ScoreMenu", inGameMenu).With<CanvasRenderer>().With<Menu>().With<ScoreMenu>();
        ScoreMenu s = score.Get<ScoreMenu>();
        s.statementbtn = Hook(Ui("statement", score), "[NO_KEY]");
        s.scorebtn = Hook(Ui("score", score), "score");
        s.continuebtn = Hook(Ui("continue", score), "continue");
        s.restartbtn = Hook(Ui("restart", score), "restart");
        s.exitbtn = Hook(Ui("exit", score), "exit");
    }

    static Button Hook(GameObject go, string key, Object target = null, string method = null, object arg = null)
    {
        Button b = go.With<Text>().With<Button>(x => x.textKey = key).Get<Button>();
        if (target != null) b.onPressed.AddPersistentListener(target, method, arg);
        return b;
    }
}
