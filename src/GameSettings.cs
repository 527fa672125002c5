/*
 * Holds audio, gameplay and showcase settings plus the layer masks other code queries, all exposed
 * through the static SETTINGS set in Awake. Awake loads stored values immediately, so they are
 * ready before other scripts read them. LoadSettings resets master, music, sfx and screenshake to
 * defaults, then overwrites each value whose key exists. SaveSettings writes them back under the
 * same keys, including StateSaver.GAMEDIFFICULTY.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class GameSettings : MonoBehaviour {

    [Header ("Gameplay")]
    public bool screenshake = true;

    [Header ("Audio")]
    public float master = 1;
    public float music = 1;
    public float sfx = 1;
    public bool showcasing = false;
    public int showcaselevels = 3;
    /// <summary>
    /// SHOWCASING and SHOWCASELEVELS fall back to false and 1 when this is null; HUDPUSH and
    /// SHOWHUD do not check it.
    /// </summary>
    public static GameSettings SETTINGS;
 
    [Header ("Layers")]
    public LayerMask surfacemask;
    public LayerMask playermask;
    public LayerMask agentmask;
    public LayerMask enemymask;
    public LayerMask bulletmask;
    public LayerMask pickupmask;
    public LayerMask groundmask;
    public LayerMask wallmask;
    public LayerMask roofmask;
    public LayerMask linemask;

    public float hudPushIn = 1;
    private bool showhudTemp = true;

    public static bool SHOWCASING {
        get {
            if (SETTINGS == null) return false;
            return SETTINGS.showcasing;
        }
    }

    public static int SHOWCASELEVELS {
        get {
            if (SETTINGS == null) return 1;
            return SETTINGS.showcaselevels;
        }
    }

    /// <summary>
    /// Both slider values are squared before multiplying: music 0.5 with master 0.8 gives 0.25 ·
    /// 0.64 = 0.16.
    /// </summary>
    public float MUSIC {
        get { 
            return music*music * master*master;
        }
    }
    public float SFX {
        get { 
            return sfx*sfx * master*master;
        }
    }

    public static float HUDPUSH {
        get {
            return SETTINGS.hudPushIn;
        }
    }

    /// <summary>
    /// The HUD shows only while hudPushIn is above -1.1 and the temporary flag is set. The setter
    /// changes only that flag.
    /// </summary>
    public static bool SHOWHUD {
        get {
            return (HUDPUSH > -1.1f && SETTINGS.showhudTemp);
        }
        set {
            SETTINGS.showhudTemp = value;
        }
    }

    void Awake () {
        SETTINGS = this;
        LoadSettings();
    }

    [Header ("Filename")]
    public string filename = "settings.dat";

    private string FullFilePath {
        get {
            return Application.persistentDataPath + "/" + filename;
        }
    }

    private void PrintSettings (string prefix="current settings") {
        print (prefix + ": master: " + master + ", music: " + music + ", sfx: " + sfx + ", screenshake: " + (screenshake?"true":"false") + ", gamescom: " + (showcasing) + ", levels: " + (showcaselevels));
    }

	public void LoadSettings () {
        // hudPushIn, showcasing and showcaselevels are not reset here, so they keep their current
        // values when their keys are absent.
        master = sfx = music = 1;
        screenshake = true;
		if (ES2.Exists ("music")) {
            music = ES2.Load<float> ("music");
        }
		if (ES2.Exists ("sfx")) {
            sfx = ES2.Load<float> ("sfx");
        }
		if (ES2.Exists ("hudpush")) {
            hudPushIn = ES2.Load<float> ("hudpush");
        } 
		if (ES2.Exists ("masteraudio")) {
            master = ES2.Load<float> ("masteraudio");
        }
		if (ES2.Exists ("gamedifficulty")) {
            StateSaver.GAMEDIFFICULTY = ES2.Load<int> ("gamedifficulty");
        }
		if (ES2.Exists ("gamescomlevels")) {
            showcaselevels = ES2.Load<int> ("gamescomlevels");
        }
		if (ES2.Exists ("screenshake")) {
            screenshake = ES2.Load<bool> ("screenshake");
        }
		if (ES2.Exists ("gamescom")) {
            showcasing = ES2.Load<bool> ("gamescom");
        }
    } 

	public void SaveSettings () {
		ES2.Save<float> (music, "music");
		ES2.Save<float> (sfx, "sfx");
		ES2.Save<float> (master, "masteraudio");
		ES2.Save<float> (hudPushIn, "hudpush");
		ES2.Save<bool> (screenshake, "screenshake");
		ES2.Save<bool> (SHOWCASING, "gamescom");
		ES2.Save<int> (StateSaver.GAMEDIFFICULTY, "gamedifficulty");
		ES2.Save<int> (SHOWCASELEVELS, "gamescomlevels");
        PrintSettings ("current settings");
    }

    /// <summary>
    /// Walks renderers from last to first, lowering exp by 0.1 and halving the variation each step:
    /// the last renderer gets exp−0.1 and ±0.025, the next exp−0.2 and ±0.0125. Returns the color
    /// given to index 0, or white when there are no renderers.
    /// </summary>
    public Color SetColor (SCON scon, float c, float exp = 1, float sat = 0.7f) {
        Color col = Color.white;
        float var = 0.05f;
        for (int i = scon.Renderers.Length-1; i >= 0; i--) {
            exp -= 0.1f;
            var *= 0.5f;
            col = VarColor (c, exp, sat, var);
            scon.SetColors (col, i);
        }
        return col;
    }
    /// <summary>
    /// Jitters v by a uniform random amount within ±variation before passing it to COLBOT.GENCOLOR.
    /// </summary>
    public Color VarColor (float v, float exp=1, float sat=0.7f, float variation=0.05f) {
        return COLBOT.GENCOLOR (v + UnityEngine.Random.Range (-variation, variation), sat, exp);
    }
}
