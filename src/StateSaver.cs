/*
 * Keeps one persistent record of the current run: the player objects, the kill, shot, rune and
 * level counters, score, playtime and the gear used, mostly exposed through static members that
 * forward to the inst singleton. The first instance wins in Awake, survives scene loads and resets
 * its stats; later copies destroy themselves, and Wipe clears inst so a fresh one can take over.
 * Retries, deaths, difficulty and the best score are stored through ES2. ScoreDetails builds a
 * snapshot that MyScore turns into a leaderboard entry, and a coroutine keeps the audio filters in
 * step with pause state and combo size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StateSaver : MonoBehaviour
{

    public const string HIGHSCOREFILE = "MyLittleHighscore";
    public const int SCOREDEETCOUNT = 64;

	private int gamedifficulty = 3;
	/// <summary>
	/// Always reports 3; assignments are discarded.
	/// </summary>
	public static int GAMEDIFFICULTY {
        get {
            return 3;
        }
        set {
        }
    }

    public static bool GAMERUNNING
    {
        get
        {
            // True only while the game is unpaused, the player exists and is not wrecked, and the
            // scene is not DeadLand; Update counts playtime and resets headbops only in this
            // state.
            return !GameControls.PAUSED && GameControls.player != null && !GameControls.player.WRECKED && SceneManager.GetActiveScene().name != "DeadLand";
        }
    }

    public static StateSaver inst;
    private ComboCounter combo;
    [Header("Player options:")]
    public bool spawnPlayer = true;
    public GameObject pre_player;
    public List<Player> players;

    public List<GameObject> eatenLoot = new List<GameObject>();

    public static ComboCounter COMBO {
        get {
            if (inst == null) return null;
            return inst.combo;
        }
    }

    public static List<Player> PLAYERS {
        get {
            if (inst != null) {
                return inst.players;
            }
            // Without an instance a new empty list is returned, so iteration works but additions
            // go nowhere.
            return new List<Player>();
        }
    }

    public int killcount;
    public int deathcount;
    public int enemycount;
    public int wreckedcount;
    public int shotcount;
    public int reloadcount;
    public int runecount;
    public int runemax;
    public int metercount;
    private List<int> levelindexes = new List<int>();
    public int levelcount;
    /// <summary>
    /// This property and LEVELINDEX read inst without a null check, so they need a live StateSaver.
    /// </summary>
    public static int LEVELCOUNT {
        get {
            return inst.levelcount;
        }
        set {
            inst.levelcount = value;
        }
    }
    public static int RETRYCOST {
        get {
            int level = 1;
            // Names are matched in lowercase in the order robot, down, fart, death, and the first
            // match wins; any other name counts as 1. Example: a scene named RobotCave with 2
            // retries gives 3 + 6 + 6 = 15.
            if (SceneManager.GetActiveScene().name.ToLower().Contains("robot")){
                level = 2;
            } else
            if (SceneManager.GetActiveScene().name.ToLower().Contains("down")) {
                level = 3;
            } else
            if (SceneManager.GetActiveScene().name.ToLower().Contains("fart")) {
                level = 4;
            } else
            if (SceneManager.GetActiveScene().name.ToLower().Contains("death")) {
                level = 4;
            }
            return 3 + (level * 3) + (RETRIES * 3);    
        }
    }
    public int retries;
    public static int RETRIES {
        get {
            if (inst == null) return 0;
            return inst.retries;
        }
    }
    public int levelindex;
    public static int LEVELINDEX {
        get {
            return inst.levelindex;
        }
    }
    public static void ClearLevelIndex () {
        inst.levelindexes = new List<int>();
    }
    public static void SetLevelIndex (int index) {
        inst.levelindex = index;
    }
    public static Transform carryOverParent {
        get {
            return inst.gameObject.transform;
        }
    }
    public float playtime;
    public float score;

    public int headbopcounter;

    public static int RUNECOUNT {
        get {
            if (inst == null) return 0;
            return inst.runecount;

        }
        set {
            inst.runecount = value;
			// The setter only clamps at zero; AddRune is what caps the count at runemax.
			if (inst.runecount < 0) {
				inst.runecount = 0;
			}
        }
    }
    public static int RUNEMAX {
        get {
            if (inst == null) return 0;
            return inst.runemax;
        }
        set {
            inst.runemax = value;
        }
    }

	public static void ResetStats () {
		if (inst != null) {
			inst.Reset ();
		}
	}

    void Reset()
    {
		// deathcount is left alone here, because AddDeath reloads it from the stored death
		// counter.
		playtime = 
            killcount = enemycount = wreckedcount = shotcount = reloadcount = runecount = metercount = 0;
		runemax = 24;
		score
        = retries =
        levelindex = 0;

        // levelcount starts at -1 so that the first AddLevel brings it to 0. When spawnPlayer is
        // set, SpawnPlayers in Awake sets it to 0 right after.
        levelcount = -1;
		// levelindex was just zeroed, so each setter clears its used-gear list and then records
		// the nothing type as the first entry.
		SetLatestHead(PlayerHead.HeadType.nothing);
        SetLatestBackpack(Backpack.Type.nothing);
        SetLatestGun(Gun.Type.nothing);
        combo.TotalReset();
        // Also zeroes the stored retry count that Retry builds on.
        ES2.Save(0, "retry");
        ColorSchemeManager.DefaultColorScheme();
        print("Reset stats");
    }

	public string PLAYTIME {
		get {
			string animcounter = string.Empty;
			int realseconds = Mathf.FloorToInt(playtime);

			int sec = realseconds % 60;
			// Example: playtime 3725.4 gives realseconds 3725, sec 5 and dmin 62 % 60 = 2, and the
			// hour branch (held in min) adds 1, giving 01:02:05.
			int dmin = Mathf.FloorToInt((realseconds-sec)/60) % 60;

			if (realseconds > 3600) {
				int min = Mathf.FloorToInt(realseconds / 3600);
				if (min < 10) animcounter += "0";
				animcounter += min + ":";
			}
			if (dmin < 10) animcounter += "0";
			animcounter += dmin + ":";

			if (sec < 10) animcounter += "0";
			animcounter += sec + string.Empty;
			return animcounter;
		}
	}

	void Awake () {
		

		// Runs before the singleton check, so even a duplicate makes sure a SceneTransition
		// exists.
		var trans = FindObjectOfType<SceneTransition> ();
		if (trans == null) {//fix so an instance is alvo there
			var obj = new GameObject ("scene transitions");
			obj.AddComponent<SceneTransition> ();
		}
        // combo must be fetched before Reset, because Reset calls combo.TotalReset.
        if (inst == null) {
            inst = this;
            combo = GetComponent<ComboCounter>();
            DontDestroyOnLoad(gameObject);
            Reset();
			if (spawnPlayer) {
				SpawnPlayers(1);
			}
            if (FindObjectOfType<IntroLoaderBrain> () == null) {
                var obj = new GameObject("Intro Loader");
				obj.AddComponent<IntroLoaderBrain> ();
			}
        }
        else {
            // Later copies are removed at once, so only inst holds run state.
            DestroyImmediate(gameObject);
        }
    }

	void Start () {
		if (ES2.Exists ("gamedifficulty")) {
			gamedifficulty = ES2.Load<int> ("gamedifficulty");
		}

		// Started by name; the coroutine loops for as long as this object lives.
		StartCoroutine ("SoundFilters");
		// SteamManager, SteamHandler and LeaderboardHandler are created together on one object,
		// and the leaderboard lookup starts right after they are added.
		if (FindObjectOfType<SteamHandler> () == null) {
			GameObject p = new GameObject ("STEAMSTUFF");
			p.AddComponent<SteamManager> ();
			p.AddComponent<SteamHandler> ();
			p.AddComponent<LeaderboardHandler> ();
			LeaderboardHandler.FindLeaderboard ();
		}
	}


	void Update () {
		if (GAMERUNNING) {
            playtime += Time.deltaTime;
            // GAMERUNNING guarantees that GameControls.player is set here; touching ground resets
            // the headbop chain.
            if (GameControls.player.plat.GROUNDED)
            {
                headbopcounter = 0;
            }
        }


		if (GameControls.player != null && GameControls.player.life.DEAD) {
			// The flag latches so the highscore update runs once per death, and it re-arms when
			// the player is alive or absent.
			if (!updatedLocalHighscore) {
				UpdateLocalHighscore ();
				updatedLocalHighscore = true;
			}
		} else {
			updatedLocalHighscore = false;
		}
	}

	private bool updatedLocalHighscore;
	private bool comparedScoreToServers;


	public static void UpdateLocalHighscore () {
		// After one comparison with loaded leaderboard entries, this method does nothing for the
		// rest of the instance's life, since the class never clears the flag.
		if (inst.comparedScoreToServers) {
			return;
		}
		var score = MyScore ();
		// The first entry marked as the player's that scores higher than the current run
		// overwrites the local highscore file.
		if (LeaderboardHandler.HASLOADEDENTRIES) {
			foreach (LeaderboardEntry lb in LeaderboardHandler.LEADERBOARDENTRIES) {
				if (lb.myScore && lb.score > score.score) {
					print ("steam score is higher than local. Overriding.");
					SaveHighscore(lb);
					break;
				}
			}
			print ("UPDATED SCORE WITH STEAM SERVER AND SHTI");
			inst.comparedScoreToServers = true;
		}

		// Entries are requested only when no download is running, so that a later call can compare
		// against them.
		if (!LeaderboardHandler.ISDOWNLOADING) {
			LeaderboardHandler.DownloadLeaderboardEntries (LeaderboardHandler.HighscoreType.arounduser, true);
            
		}
	}

	public static bool CompareAndSaveLocalHighscore (LeaderboardEntry lb) {
		bool save = true;
		// Ties save: the stored entry is kept only if its score is strictly higher. The method
		// returns whether lb was written.
		if (ES2.Exists (HIGHSCOREFILE)) {
			LeaderboardEntry local = ES2.Load<LeaderboardEntry> (HIGHSCOREFILE);
			if (local.score > lb.score) {
				save = false;
			}
		}
		if (save) {
			SaveHighscore (lb);
		}
		return save;
	}

	public static void SaveHighscore (LeaderboardEntry lb) {
		ES2.Save (lb, HIGHSCOREFILE);
		print ("saved local new highscore "+lb.score+", restarts : "+ lb.retries + ", time : " + GameControls.FormatTime (lb.score));
	}

	public static LeaderboardEntry MyScore () {
        int[] score = ScoreDetails();
        LeaderboardEntry lead = new LeaderboardEntry ();
		
		lead.head = (PlayerHead.HeadType)score[0];
		lead.gun = (Gun.Type)score[1];
		lead.backpack = (Backpack.Type)score[2];
		
		// score comes from SCORE_INT rather than from the details array; the other fields map
		// slots 0 to 7 of ScoreDetails.
		lead.score = SCORE_INT;
		lead.time = score[3];
		lead.levelindex = score[4];
        lead.kills = score[5];
        lead.enemycount = score[6];

		lead.retries = score[7];

        return lead;

    }


    IEnumerator SoundFilters()
    {
        while (true)
        {

            if (GameControls.PAUSED && SceneManager.GetActiveScene().name != "Menu")
            {
                StemHandler.LowPass(1100);
            }
            else
            {
                StemHandler.LowPass(22000);
            }

            if (COMBO != null && COMBO.CURRENT > 1)
            {
                // Distortion grows by 0.02 per combo step and reaches the 0.7 cap at a combo of
                // 35; a combo of 1 or less sends -1.
                float combodistortion = combo.CURRENT * 0.02f;
                if (combodistortion > 0.7f) combodistortion = 0.7f;
                StemHandler.Distortion(combodistortion);
            }
            else
            {
                StemHandler.Distortion(-1);
            }
            // Re-evaluated every frame, so the filters follow pause and combo changes without any
            // other trigger.
            yield return new WaitForEndOfFrame();
        }
    }

    void SetupStuff()
    {
        if (players != null)
        {
            for (int p = 0; p < players.Count; p++)
            {
                players[p].DefaultSetup(p);
            }
        }
    }

	private void SpawnPlayers (int amount) {
		// Zeroes the counters again, including levelcount, before any player exists.
		metercount = runecount = reloadcount = killcount = enemycount = wreckedcount = shotcount = levelcount = 0;

		playtime = 0;
		if (players == null) {
			players = new List<Player>();
		}
		// Runs amount times; each AddPlayer call uses its default index of -1.
		for (int i = -1; i < amount-1; i++)
        {
            AddPlayer();
        }
	}
    private PlayerHead.HeadType latestHead = PlayerHead.HeadType.nothing;
    private Backpack.Type latestBackpack = Backpack.Type.nothing;
    public static void SetLatestHead(PlayerHead.HeadType t = PlayerHead.HeadType.nothing)
    {
        // Replacing gear that is not nothing while LEVELINDEX exceeds 99 sets the changed flag,
        // and ScoreDetails then reports 666 for that slot.
        if (inst.latestHead != PlayerHead.HeadType.nothing && LEVELINDEX > 99)
        {
            inst.changedHead = true;
        }
        inst.latestHead = t;
        // At level index 0 the history restarts; after that, each type is stored once, in order of
        // first use.
        if (LEVELINDEX == 0)
        {
            inst.usedHeads.Clear();
        }
        int tint = (int)t;
        if (!inst.usedHeads.Contains(tint)) { 
            inst.usedHeads.Add(tint);
        }
    }
    public static void SetLatestGun(Gun.Type t = Gun.Type.nothing)
    {
       
        if (inst.latestGun != Gun.Type.nothing && LEVELINDEX > 99)
        {
            inst.changedGun = true;
        }
        inst.latestGun = t;
        if (LEVELINDEX == 0)
        {
            inst.usedGuns.Clear();
        }
        int tint = (int)t;
        if (!inst.usedGuns.Contains(tint))
        {
            inst.usedGuns.Add(tint);
        }
    }
    public static void SetLatestBackpack(Backpack.Type t = Backpack.Type.nothing)
    {
        if (inst.latestBackpack != Backpack.Type.nothing && LEVELINDEX > 99)
        {
            inst.changedBackpack = true;
        }
        inst.latestBackpack = t;
        if (LEVELINDEX == 0)
        {
            inst.usedBackpacks.Clear();
        }
        int tint = (int)t;
        // Returns early if the type is already recorded, so each backpack id appears only once.
        for (int i = 0; i < inst.usedBackpacks.Count; i++)
        {
            if (inst.usedBackpacks[i] == tint) {
                return;
            }
        }
        inst.usedBackpacks.Add(tint);
        if (!inst.usedBackpacks.Contains(tint)) { 
            inst.usedBackpacks.Add(tint);
        }
    }

    private bool changedHead = false;
    private bool changedGun = false;
    private bool changedBackpack = false;

    private Gun.Type latestGun;

    private List<int> usedHeads = new List<int>();
    private List<int> usedGuns = new List<int>();
    private List<int> usedBackpacks = new List<int>();

    public static int[] ScoreDetails()
    {
        // 666 marks empty slots throughout the 64-entry array.
        int[] details = new int[SCOREDEETCOUNT];

        for (int i = 0; i < SCOREDEETCOUNT; i++)
        {
            details[i] = 666;
        }
        if (inst.changedHead)
        {
            details[0] = 666;
        }
        else
        {
            details[0] = (int)inst.latestHead;
        }

        if (inst.changedGun)
        {
            details[1] = 666;
        }
        else
        {
            details[1] = (int)inst.latestGun;
        }

        if (inst.changedBackpack)
        {
            details[2] = 666;
        }
        else
        {
            details[2] = ((int)inst.latestBackpack);
        }
        // Layout: 0 to 2 gear, 3 playtime rounded up, 4 level index, 5 kills, 6 enemies, 7
        // retries, 8 wrecks, 9 shots, 10 headbops, and 11 to 15 stay 666. After that come 16-entry
        // blocks for used heads (from 16), guns (from 32) and backpacks (from 48).
        details[3] = Mathf.CeilToInt(inst.playtime);
        details[4] = LEVELINDEX;
        details[5] = inst.killcount;
        details[6] = inst.enemycount;
        details[7] = RETRIES;
        details[8] = inst.wreckedcount;
        details[9] = inst.shotcount;
        details[10] = inst.headbopcounter;

        for (int i = 0; i < 16; i++)
        {
            details[16 + i] = inst.usedHeads.Count > i ? inst.usedHeads[i] : 666;
        }
        for (int i = 0; i < inst.usedGuns.Count; i++)
        {
            details[32 + i] = inst.usedGuns.Count > i ? inst.usedGuns[i] : 666;
        }
        for (int i = 0; i < inst.usedBackpacks.Count; i++)
        {
            details[48 + i] = inst.usedBackpacks.Count > i ? inst.usedBackpacks[i] : 666;

        }
        string ug = "getting ug: ";
        // Builds a debug line from the used-gear blocks, adding a comma at each block start and
        // skipping 666 slots.
        for (int i = 16; i < details.Length; i++) {
            if (i % 16 == 0) {
                ug += ", ";

            }
            if (details[i] != 666) {
                ug += details[i] + " ";
            }
        }

        print(ug);

        return details;
    }
    public void AddPlayer(int i = -1)
    {
        // Needs players to be non-null, which SpawnPlayers ensures; the player persists across
        // scenes like this object.
        Player nu = Instantiate(pre_player).GetComponent<Player>();
        DontDestroyOnLoad(nu.gameObject);
        nu.GetComponent<PlayerControls>().SetIndex(i);
        players.Add(nu);
    }

    void Wipe()
    {
        if (players != null)
        {
            if (players.Count > 0)
            {
                for (int p = 0; p < players.Count; p++)
                {
                    if (players[p] != null)
                    {
                        Destroy(players[p].gameObject);
                    }
                }
                players = new List<Player>();
            }
        }
        var fairies = FindObjectsOfType<CarryFairy>();
        for (int i = 0; i < fairies.Length; i++) {
            Destroy(fairies[i].gameObject);
        }
        IntroLoaderBrain.Clear();

        // Clearing inst lets the next StateSaver's Awake become the singleton.
        inst = null;
        Destroy(gameObject);
    }

	public static string STATSSTRING {
		get {
            if (inst == null) {
                return "No savestate found!";
            }
			string s = "STATS: \n";
			s += "DEAATHS : " + DEATHS + "\n";
			s += "SCORE : " + inst.SCORE + "\n";
			s += "TIME : " + inst.PLAYTIME + "\n";
			s += "MAP : " + SceneManager.GetActiveScene ().name + " \n";
			s += "KILLS : " + inst.killcount+" / "+inst.enemycount + "\n";
			s += "HEADBOPS : " + inst.headbopcounter + "\n";
			s += "SHOTS : " + inst.shotcount + "\n";
			s += "RELOADS : " + inst.reloadcount + "\n";
			s += "REKTS : " + inst.wreckedcount + "\n";
            s += "RETRIES : " + RETRIES + "\n";
            s += "RUNES : " + inst.runecount + "\n";
			s += "ALLOWINPUT : " + PlayerControls.allowInput + "\n";
			s += "GAME VISIBLE : " + SceneTransition.GAMEVISIBLE + "\n";
			s += "GAME HIDING : " + SceneTransition.GAMEHIDING + "\n";
			return s;
		}
	}

    public static void Retry () {
        int retry = 0;
        if (ES2.Exists ("retry")) {
            retry = ES2.Load<int> ("retry");
        }
        // The stored count is the base, so retries carry over between sessions until Reset zeroes
        // them; a stored 2 becomes 3 and is saved back.
        inst.retries = retry+1;
        ES2.Save (inst.retries, "retry");
    }

    public static void WipeGame () {
        if (inst != null) {
            inst.Wipe ();
        }
    }



	public static void NewLevel () {
		if (inst != null) {
			// Wall surfaces are reset before the players are set up for the new level.
			WallCrawlingBehaviour.surfaces = new List<SurfaceBrain> ();
			inst.SetupStuff ();
			AddLevel ();
		}
	}

	public static void AddHeadbop () {
        int newheadbops = inst.headbopcounter +1;
        // The equality check fires the achievement once, as the count reaches 20; landing resets
        // the count in Update.
        if (newheadbops == 20)
        {
            SteamHandler.SetAchievement("head_bop");
        }
		inst.headbopcounter = newheadbops;
	}


	public static void AddKill (GameObject caller, int points) {
		inst.killcount++;
		inst.combo.AddKill (caller, points);
        AddScore(points);
	}
	public static void AddEnemy () {
		inst.enemycount++;
	}

	public static void AddWrecked () {
		inst.wreckedcount++;
		inst.combo.ResetTimer ();
	}

	public static void AddShot () {
		inst.shotcount++;
	}

	public static void AddReload () {
		inst.reloadcount++;
	}

	public static void AddRune () {
		inst.runecount++;
		if (inst.runecount > inst.runemax) {
			inst.runecount = inst.runemax;
		}
	}


	public static void AddLevel () {
		inst.levelcount++;
        inst.combo.ResetTimer();
	}

	public static void AddMeter (int n = 1) {
		inst.metercount += n;
	}

    private static void AddScore(int points) {
        if (RUNECOUNT > 0)
        {
            // Points are scaled by the rune count plus 3 per combo tier above 1: 5 runes, tier 2
            // and 10 points add (5 + 3) * 10 = 80. With no runes nothing is added.
            inst.score += (RUNECOUNT + ((COMBO.TIER - 1) * 3)) * points;
        }
    }

	public static void AddDeath () {
		int deaths = inst.deathcount;
		// The saved total overrides the in-memory count, so deaths accumulate across sessions.
		if (ES2.Exists ("deathcounter")) {
			deaths = ES2.Load<int> ("deathcounter");
		}
		deaths++;
		ES2.Save (deaths, "deathcounter");
		inst.deathcount = deaths;
	}

    public static string SCORESTRING
    {
        get
        {
			return ((int)inst.SCORE).ToString ();
        }
    }

	public float SCORE {
		get {
			// Floored but returned as a float; SCORESTRING casts it to int for display.
			return Mathf.FloorToInt(score);
		}
	}

	public static int SCORE_INT {
		get {
            // Unlike SCORE, this returns 0 when no instance exists.
            if (inst == null) return 0;
			return Mathf.FloorToInt (inst.score);
		}
	}
	public static float DEATHS {
		get {
			return inst.deathcount;
		}
	}



}
