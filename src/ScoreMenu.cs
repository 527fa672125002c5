/*
 * Runs the death and final-score screen. When its Menu activates, OnDeath starts a 1.5 s
 * countdown. Update then shows a continue prompt, a skull plus a grid of rune glyphs the player
 * pays into, unless no runes remain. After that it uploads the score once, saves the local
 * highscore and relabels the buttons. With lastscore set, the same screen becomes a final-score
 * screen that leads to the credits. A static instance lets other code query ScoreShowing,
 * recognise this menu and clear the upload flag through NEWGAME.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScoreMenu : MonoBehaviour
{
    /// <summary>
    /// Set to the ScoreMenu that last ran Start; the static members read through it.
    /// </summary>
    static ScoreMenu inst;

    public Button continuebtn;
    public Button exitbtn;
    public Button scorebtn;
    public Button statementbtn;
    public Button restartbtn;

    public static void NEWGAME()
    {
        inst.uploadedScore = false;
    }

    public bool lastscore;

    public static bool ScoreShowing
    {
        get
        {
            if (inst == null)
                return false;
            // True only once the countdown has passed and the continue step is finished or
            // skipped.
            return inst.playerdead && inst.deathtimer < 0 && inst.showedContinue;
        }
    }

    public bool showedContinue;

    public static bool ThisIsScoreMenu(Menu m)
    {
        if (inst == null)
            return false;
        // Matches by the instance ID of the two game objects.
        if (m.gameObject.GetInstanceID() == inst.gameObject.GetInstanceID())
            return true;
        return false;
    }

    Menu menu;

    LogoContainer logo;

    public float deathtimer = 0;

    public bool playerdead;
    public bool uploadedScore;

    int runes;
    string playtime;
    string score;
    bool newhighscore;

    RectTransform rect;

    void Start()
    {

        inst = this;

        rect = GetComponent<RectTransform>();

        menu = GetComponent<Menu>();
        menu.OnActivated += OnDeath;

        continuebtn.onPressed.AddListener(Die);
        exitbtn.onPressed.AddListener(Exit);

        restartbtn.onPressed.AddListener(QuickRestart);
    }


    void Update()
    {
        if (playerdead || lastscore)
        {
            // Pausing is disabled on every frame while the screen is up.
            GameControls.god.canpause = false;
            // Phase one is the countdown from OnDeath. When it crosses zero, the score sound plays
            // and item 2 is selected. With no runes left, the continue step is skipped.
            if (deathtimer >= 0)
            {
                deathtimer -= Time.deltaTime;

                if (deathtimer < 0)
                {
                    menu.sfx.ScoreScreenDisplay();
                    menu.selectedIndex = 2;

                    if (StateSaver.RUNECOUNT == 0)
                    {
                        showedContinue = true;
                    }
                }
            }
            else if (!showedContinue)
            {
                // Phase two runs the continue prompt each frame until the skull decides.
                ContinueOption();
            }
            else
            {
                // Phase three uploads the score and saves the highscore once per death. The alive
                // branch below, or NEWGAME, clears uploadedScore again.
                if (!uploadedScore)
                {
                    SteamHandler.UploadHighscore(StateSaver.SCORE_INT);
                    uploadedScore = true;
                    newhighscore = StateSaver.CompareAndSaveLocalHighscore(StateSaver.MyScore());
                }

                if (logo == null)
                {
                    logo = FindObjectOfType<LogoContainer>();
                }
                if (logo != null)
                {
                    logo.y = 1.5f;
                    logo.SetPosition(false);
                }

                menu.LocalizeButtons();

                if (StateSaver.inst != null)
                {
                    if (DebugControls.CHEATING)
                    {
                        scorebtn.SetText("###CHEATER###");
                    }
                    else
                    {
                        // A score string of "0" clears the label key, so the button shows only the
                        // " : 0" suffix text.
                        if (StateSaver.SCORESTRING == "0")
                        {
                            scorebtn.textKey = string.Empty;
                        }
                        else
                        {
                            scorebtn.textKey = "score";
                        }
                        scorebtn.SetTextLocalized(" : " + StateSaver.SCORESTRING, true);
                    }

                    if (newhighscore == true)
                    {
                        statementbtn.SetText(Language.Get("new highscore"));
                    }
                }

                // For the last score, the continue, restart and statement buttons are destroyed,
                // the pivot shifts, selection moves to item 4 and exit becomes a credits button.
                // This repeats every frame, and the null checks skip buttons already destroyed.
                if (lastscore)
                {
                    rect.pivot = new Vector2(0.75f, rect.pivot.y);
                    if (statementbtn != null)
                        Destroy(statementbtn.gameObject);
                    if (restartbtn != null)
                        Destroy(restartbtn.gameObject);

                    if (continuebtn != null)
                        Destroy(continuebtn.gameObject);

                    menu.selectedIndex = 4;

                    scorebtn.textKey = "final score";
                    scorebtn.SetTextLocalized(" : " + StateSaver.SCORESTRING, true);

                    exitbtn.textKey = "credits";
                    exitbtn.SetTextLocalized();
                }

                restartbtn.SetTextLocalized(string.Empty);
            }
        }
        else
        {
            // The player is alive again, so the next death's score can upload.
            uploadedScore = false;
        }
    }

    ContinueSkull continueSkull;

    List<Glyph> glyphs = new List<Glyph>();
    /// <summary>
    /// Parallel to glyphs by index; each entry jitters its glyph's position.
    /// </summary>
    List<RanDir> grd = new List<RanDir>();

    bool loadedLevel;

    public void ContinueOption()
    {
        // The centre of the screen in world space; the skull and the glyph grid are placed around
        // it.
        Vector2 pos = (Vector2)Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height * 1) * 0.5f);

        if (continueSkull == null)
        {
            continueSkull = new GameObject("continue_skull").AddComponent<ContinueSkull>();
            continueSkull.transform.position = pos;
        }
        if (!continueSkull.DECIDED)
        {
            GameControls.ShowInputPromptJump(pos, false);
        }

        if (glyphs.Count == 0)
        {
            CreateDisplayRunes();
        }

        int amount = glyphs.Count;

        float offset = 1f;
        float scale = 2.5f;

        // Grid corner: 2.5 units left (offset times scale) and 1.5 units down from the centre.
        Vector2 cornerpos = (pos + Vector2.left * offset * scale + Vector2.down * 1.5f);
        for (int i = 0; i < amount; i++)
        {
            float rnd = 0.1f;

            if (continueSkull.DECIDED)
            {
                glyphs[i].SCON.SetScaleTarget(0, 0, -1);
            }
            else
            {
                // Paid glyphs light up, grow to 1.25 scale, jitter at speed 3 instead of 10, and
                // use half the jitter radius (0.05 instead of 0.1).
                if (runespayed > i)
                {
                    glyphs[i].MakeLight();
                    glyphs[i].transform.localScale = Vector3.one * 1.25f;
                    grd[i].SetSpeed(3);
                    rnd = 0.05f;
                }
                else
                {
                    glyphs[i].MakeDark();
                    glyphs[i].transform.localScale = Vector3.one;
                }
            }


            
            // Six glyphs per row. For example, glyph 8 sits in column 2, row 1, which is 2 units
            // right of and 1 unit below the corner.
            int hstep = i % 6;
            int vstep = Mathf.FloorToInt(i / 6);

            glyphs[i].transform.position = cornerpos + (Vector2.right * offset) * hstep + (Vector2.down * offset) * vstep + grd[i].Dir(1f,2f) * (rnd);
        }

        if (!continueSkull.DECIDED)
        {
            // Shoot or pause counts the skull up by 3, and jump pays a rune. Both inputs stop once
            // the skull has decided.
            if (PlayerControls.ShootOnDown(false) || PlayerControls.PauseOnDown())
            {
                continueSkull.CountUp(3);
            }

            if (PlayerControls.JumpOnDown())
            {
                PayRune();
            }
        }

        // loadedLevel keeps Retry from running a second time. DIE moves on to the score phase with
        // item 2 selected.
        if (!loadedLevel)
        {
            if (continueSkull.DIE)
            {
                showedContinue = true;
                menu.selectedIndex = 2;
            }
            if (continueSkull.CONTINUE)
            {
                Retry();
                loadedLevel = true;
            }
        }
    }

    void CreateDisplayRunes()
    {
        // Creates one glyph per rune the retry costs, first laid out in a line. ContinueOption
        // repositions them every frame.
        for (int i = 0; i < StateSaver.RETRYCOST; i++)
        {
            GameObject GO = new GameObject("glyph");
            glyphs.Add(GO.AddComponent<Glyph>());
            GO.transform.position = transform.position + Vector3.right * i;

            glyphs[i].MakeDark();

            grd.Add(GO.AddComponent<RanDir>());
            grd[i].SetSpeed(10);
        }
    }

    int runespayed;

    public void PayRune()
    {
        if (StateSaver.RUNECOUNT > 0)
        {
            if (StateSaver.RUNECOUNT == 0)
            {
                return;
            }

            // Five pairs of particles burst from the glyph that is being paid.
            for (int i = 0; i < 5; i++)
            {
                DPrtcls.Spawn(DPrtcls.Type.magicswirl, glyphs[runespayed].transform.position, COLBOT.GENCOLOR(0.65f, 0.7f, 1 + Random.Range(-0.05f, 0f), 0.7f), Random.insideUnitCircle.normalized);
                DPrtcls.Spawn(DPrtcls.Type.blood, glyphs[runespayed].transform.position, COLBOT.GENCOLOR(0.65f, 0.7f, 1 + Random.Range(-0.05f, 0f), 0.7f), Random.insideUnitCircle.normalized);
            }
            runespayed++;
            StateSaver.RUNECOUNT--;
            continueSkull.PayRune();

            // Once the runes paid reach RETRYCOST, the skull is told through Bar.
            if (runespayed >= StateSaver.RETRYCOST)
            {
                continueSkull.Bar();
            }
        }
        else
        {
            // With no runes left, a jump counts the skull up by 1 instead of paying.
            continueSkull.CountUp(1);
        }
    }

    public void OnDeath()
    {
        // Ignores activation while already dead, so the countdown does not restart.
        if (playerdead)
            return;

        deathtimer = 1.5f;

        playerdead = true;

        runes = StateSaver.inst.runecount;
        menu.selectedIndex = 3;

        menu.FindButtons(1.5f);

        playtime = StateSaver.inst.PLAYTIME;
        score = StateSaver.inst.SCORE.ToString();

        showedContinue = false;
    }

    public void SetActive()
    {
        GameControls.god.PauseGame();
        GameControls.god.gameispaused = false;
        foreach (var m in FindObjectsOfType<Menu>())
        {
            m.active = false;
        }
        menu.SwitchMenu(menu);
        menu.selectedIndex = 3;
    }

    public void Retry()
    {
        ES2.Save<bool>(true, "quickstart");
        StateSaver.Retry();
        CurrentLevelCounter.RetryWorld(CurrentLevelCounter.LEVELNAME);
        StemHandler.PlayerBackAlive();
        StemHandler.RealignStems(1);
        // Clearing playerdead sends Update to the alive branch, which resets uploadedScore.
        playerdead = false;
        SteamHandler.SetAchievement("retry");
        showedContinue = false;
    }

    void Exit()
    {
        if (lastscore)
        {
            SceneTransition.To("Credits");
        }
        else
        {
            MenuFunctions.EXITTOMENU();
        }
    }

    void Die()
    {
        CurrentLevelCounter.GoToDeath();
        playerdead = false;
    }

    public void QuickRestart()
    {
        // Showcase mode picks a random world index below SHOWCASELEVELS, and indexes 0 to 3 map to
        // world names.
        if (GameSettings.SHOWCASING)
        {
            string worldname = "a level that will be loaded will go in this string yo";
            int randomworld = Random.Range(0, GameSettings.SHOWCASELEVELS);
            if (randomworld == 0)
                worldname = "whatever bruv";
            if (randomworld == 1)
                worldname = "RobotLands";
            if (randomworld == 2)
                worldname = "DownWorld";
            if (randomworld == 3)
                worldname = "FartWorld";

            CurrentLevelCounter.StartNewGame(worldname, resetStats: true);
            StemHandler.PlayerBackAlive();
        }
        else
        {
            StateSaver.ResetStats();

            // The special levels are reloaded by name. Otherwise head health and ammo are refilled
            // and a new game starts with the quickstart flag saved.
            if (CurrentLevelCounter.IsLevel("deadland"))
            {
                CurrentLevelCounter.LoadSpecialLevel("DeadLand");
            }
            else if (CurrentLevelCounter.IsLevel("introsally") || CurrentLevelCounter.IsLevel("meetingsally"))
            {
                CurrentLevelCounter.LoadSpecialLevel("IntroSally");
            }
            else
            {
                Player player = GameControls.player;
                if (player.HASHEAD)
                {
                    player.head.life.health = player.head.life.MAXHEALTH;
                }
                if (player.HASGUN)
                {
                    player.gun.AMMO = player.gun.MAXAMMO;
                }
                ES2.Save<bool>(true, "quickstart");
                CurrentLevelCounter.StartNewGame("none");
                StemHandler.PlayerBackAlive();
            }

            playerdead = false;
            showedContinue = false;
        }
    }
}
