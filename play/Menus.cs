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
        Hook(Ui("resume", pause), "resume", functions, "ResumeGame");
        Hook(Ui("restart level", pause), "restart level", functions, "RestartLevel");
        Hook(Ui("exit to menu", pause), "exit to menu", functions, "ExitToMenu");

        GameObject score = Ui("ScoreMenu", inGameMenu).With<CanvasRenderer>().With<Menu>().With<ScoreMenu>();
        ScoreMenu s = score.Get<ScoreMenu>();
        s.statementbtn = Hook(Ui("statement", score), "[NO_KEY]");
        s.scorebtn = Hook(Ui("score", score), "score");
        s.continuebtn = Hook(Ui("continue", score), "continue");
        s.restartbtn = Hook(Ui("restart", score), "restart");
        s.exitbtn = Hook(Ui("exit", score), "exit");
    }

    static Button Hook(GameObject go, string key, Object target = null, string method = null)
    {
        Button b = go.With<Text>().With<Button>(x => x.textKey = key).Get<Button>();
        if (target != null) b.onPressed.AddPersistentListener(target, method);
        return b;
    }
}
