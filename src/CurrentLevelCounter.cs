/*
 * Keeps the run's level order as a stack of scene names on one registered instance and exposes it
 * through static members. CreateLevelChain pushes the sequence back to front so popping yields
 * play order; RetryWorld, StartNewGame, StartMidGameOnLevel, SkipToLevel and GoToDeath reshape the
 * stack, then LoadNextLevel pops the next name and starts a SceneTransition. A busy flag, set by
 * LoadNextLevel and cleared on Awake or level load, allows one transition per loaded scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CurrentLevelCounter : MonoBehaviour {

    private Stack<string> levels = new Stack<string>();

    /// <summary>
    /// Awake and OnLevelWasLoaded assign it only while null, so the first instance to run keeps it.
    /// </summary>
    private static CurrentLevelCounter inst;

    public static int CURRENTLEVELINDEX { get { return inst.currentLevelIndex; }set { inst.currentLevelIndex = value; } }
    public static int AMOUNTOFLEVELS { get { return inst.levels.Count; } }

    /// <summary>
    /// Returns -1 when no instance has been registered.
    /// </summary>
    public static int DIFFICULTY { get { if (inst == null) { return -1; } return inst.difficulty; } set { inst.difficulty = value; } }
    /// <summary>
    /// Shows the name the next LoadNextLevel will pop, before any intro skip.
    /// </summary>
    public static string NEXTLEVELNAME { get { if (inst.levels.Count == 0) { return "[none]"; } return inst.levels.Peek(); } }

    public static string LEVELNAME { get { return SceneManager.GetActiveScene().name; } }

    public static bool IsLevel(string lvlname) { if (lvlname.ToLower() == LEVELNAME.ToLower()) { return true; } return false; }
    public static bool LevelContains(string word) { if (LEVELNAME.ToLower().Contains(word.ToLower())) { return true; } return false; }

    private int difficulty = 1, currentLevelIndex; 
    private bool busy = false;

    private void Awake()
    {
        if(inst == null)
        {
            inst = this;
        }
        busy = false;
    }

    private void OnLevelWasLoaded(int i)
    {
        if (inst == null)
        {
            inst = this;
        }
        busy = false;
    }

    /// <summary>
    /// The last push is the first level. The s argument cuts the chain short so it begins at that
    /// world: "DownWorld" leaves DownWorldIntro on top, then four DownWorld, corridor, boss,
    /// DownSally, the FartWorld block, DeathBoss and Menu. Other values build the full chain from
    /// CaveIntro, and "DeadLand" also puts DeadLand above it.
    /// </summary>
    private void CreateLevelChain(string s = "start of game")
    {
        levels = new Stack<string>();

        levels.Push("Menu");

        levels.Push("DeathBoss");

        levels.Push("FartWorldCorridor");
        var runs = 4;

        for (int i = 0; i < runs; i++)
        {
            levels.Push("FartWorld");
        }
        levels.Push("FartWorldIntro");
        if (s != "FartWorld")
        {
            levels.Push("DownSally");

            levels.Push("DownWorldBoss");

            levels.Push("DownWorldCorridor");
            for (int i = 0; i < runs; i++)
            {
                levels.Push("DownWorld");
            }
            levels.Push("DownWorldIntro");
            if (s != "DownWorld")
            {
                levels.Push("RobotSally");

                levels.Push("RobotBoss");

                levels.Push("RobotCorridor");
                for (int i = 0; i < runs; i++)
                {
                    levels.Push("RobotLands");
                }
                levels.Push("RobotLandsIntro");
                if (s != "RobotLands")
                {
                    levels.Push("CaveSally");
                    if (s != "CaveSally")
                    {
                        levels.Push("CaveBoss");

                        levels.Push("CaveCorridor");
                        for (int i = 0; i < runs; i++)
                        {
                            levels.Push("Cave");
                        }
                        levels.Push("CaveIntro");
                    }
                }
            }
        }
        if (s == "DeadLand")
        {
            levels.Push("DeadLand");
        }

        currentLevelIndex = 0;
    }

    public static void RetryWorld(string startLevel)
    {
        if (startLevel.Contains("Special"))
        {
            // Cuts the name at "Special", so "CaveSpecial" becomes "Cave" and can match a chain
            // entry.
            startLevel = startLevel.Substring(0, startLevel.IndexOf("Special"));
            print("removed Special from '" + startLevel + "'");
        }
        inst.CreateLevelChain("start of game");
        // Drops entries until startLevel is on top; with no match the stack ends empty.
        while (inst.levels.Count > 0)
        {
            if (startLevel == inst.levels.Peek())
            {
                break;
            }
            inst.levels.Pop();
        }
        if (inst.levels.Count == 0)
        {
            print("LOL LEVELS RAN OUT WHEN TRYING TO START ON " + startLevel);
        }
        else
        {
            // Skips repeats already played: at DIFFICULTY 3 on "Cave", two Cave entries are popped
            // so the third is next.
            for (int i = 0; i < DIFFICULTY-1; i++)
            {
                inst.levels.Pop();
            }
        }

        print("RETRY WORLD");

        GameControls.DropPlayer(GameControls.player.POSITION, false, true);

        // The merchant is pushed above the trimmed chain and loads first; leaving it pops the
        // resumed level.
        LoadSpecialLevel("LimboMerchant");
    }

    public static void StartNewGame(string startLevel = "none", bool resetStats = true)
    {
        if (inst.busy)
        {
            print("instance busy when trying to start new game");
            return;
        }

        StateSaver.ClearLevelIndex();

        // The first LoadNextLevel sets this to 1 unless the active scene already has the new name.
        inst.difficulty = 0;
        inst.CreateLevelChain();
        if (resetStats)
        {
            StateSaver.ResetStats();
        }
        print("new game ");
        // With "none" the first chain level loads here; the StartMidGameOnLevel call below then
        // meets the busy flag LoadNextLevel just set and returns.
        if(startLevel == "none")
        {
            LoadNextLevel();
        }
        if (startLevel == "CHILL YO") { }
        else
        {
            StartMidGameOnLevel(startLevel);
        }

        if (resetStats)
        {
            var p = GameControls.player;
            if(p != null)
            {
                // Start items are granted only when the saved "quickstart" flag exists and is
                // false.
                if (ES2.Exists("quickstart")) {
                    if (!ES2.Load<bool>("quickstart"))
                    {
                        PlayerItemSpawner.SetStartItems(p.head, p.gun, p.backpack);
                    }
                }

            }
        }
    }

    public static void StartMidGameOnLevel(string newlevel, bool startAtMerchant = false)
    {
        if (inst.busy)
        {
            print("c is busy yo");
            return;
        }
        inst.CreateLevelChain(newlevel);
        if (startAtMerchant)
        {
            LoadSpecialLevel("LimboMerchant");
        }
        else
        {
            LoadNextLevel();
        }
    }

    public static void LoadSpecialLevel(string levelname)
    {
        // Pushed over the chain, so after this level the chain continues where it was; passing
        // false keeps the current difficulty.
        inst.levels.Push(levelname);
        print("special level loaded : " + levelname + " ( " + inst.levels.Count + " )");
        LoadNextLevel(false);
    }

    public static void GoToDeath()
    {
        // Once DeadLand is popped the stack is empty, and LoadNextLevel falls back to DeadLand for
        // any later load.
        inst.levels = new Stack<string>();
        StateSaver.ResetStats();
        LoadSpecialLevel("DeadLand");
    }

    public static bool SkipToLevel(string s)
    {
        if (inst.busy)
        {
            return false;
        }

        print("skipping to " + s);
        // Contains guarantees the pop loop stops with s on top.
        if(inst.levels.Contains(s)  )
        {
            while(inst.levels.Peek() != s) { inst.levels.Pop(); }
            LoadNextLevel();
            return true;
        }
        print("Couldn't skip to level: \"" + s + "\", not found");
        return false;
    }

    public static void LoadNextLevel(bool resetDifficulty = true)
    {
        if (inst.busy)
        {
            return;
        }
        // Cleared again by Awake or OnLevelWasLoaded, so further calls before the new scene loads
        // are ignored.
        inst.busy = true;

        inst.currentLevelIndex++;
        var newlevel = "DeadLand";
        if (inst.levels.Count > 0)
        {
            newlevel = inst.levels.Pop();
        }

        var next = "none";
        if(inst.levels.Count > 0)
        {
            next = inst.levels.Peek();
        }

        if(GameControls.player != null)
        {
            // When the player has everything or has retried, the intro is popped and the level
            // behind it loads instead.
            if (newlevel.ToLower().Contains("intro"))
            {
                if (GameControls.player.HASEVERYTHING || StateSaver.RETRIES > 0)
                {
                    newlevel = inst.levels.Pop();   //make intro levels not happen when player has everything
                }
            }
        }

        print("next level " + newlevel + ", ( " + next + " , " + inst.levels.Count + " )");
        var lvlname = SceneManager.GetActiveScene().name;
        // Reloading the same scene raises difficulty: four FartWorld entries after the intro play
        // at 1, 2, 3 and 4.
        if(lvlname == newlevel)
        {
            inst.difficulty++;
        }else if (resetDifficulty)
        {
            inst.difficulty = 1;
        }

        SceneTransition.To(newlevel);
    }
}
