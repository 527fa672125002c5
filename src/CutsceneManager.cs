using UnityEngine;

/// <summary>
/// Runs one cutscene. The last instance to Awake becomes inst, and the static properties return
/// defaults when there is none.
/// </summary>
public class CutsceneManager : MonoBehaviour
{
    #region Variables
    static CutsceneManager inst;
    public static bool CUTSCENE { get { if (inst == null) return false; return !inst.done; } }

    public bool done = false;

    public Vector2 position = Vector2.zero;
    public SpriteRenderer background;
    public Color backgroundColor = new Color(0, 0, 0, 0);

    Vector2 curpos;

    CutsceneImage[] imgs;

    static public bool LOWERMUSIC { get { if (inst == null) return true; return inst.lowerMusic; } }
    public string sfxname = "none";
    public bool lowerMusic = true;
    public bool adjustMusicSettings = false;
    static public bool HIDDEN { get { if (inst == null) return true; return inst.hidden; } }
    bool hidden;

    Cooldown mintime;
    Cooldown maxtime;

    SoundEffectsBank sfx;
    SFX sound;

    public float fadeDelay = 0;

    public bool cantRemove = false;
    static public bool CANTREMOVE { get { if (inst == null) return false; return inst.cantRemove; } }

    public bool sallyCutscene = false;

    static public float OPACITY { get { if (inst == null) return 0; return inst.background.color.a; } }

    bool playedSFX;

    float cantremoveTimer;
    #endregion

    #region Functions
    void Awake()
    {
        inst = this;
    }
    void Start()
    {
        // Runs only at difficulty 1. Otherwise it is removed before input and HUD are turned off,
        // so nothing is left locked.
        if (CurrentLevelCounter.DIFFICULTY != 1)
        {
            Destroy(gameObject);
            return;
        }

        imgs = GetComponentsInChildren<CutsceneImage>();
        hidden = false;
        // Skipping is possible after 0.5 s. The 15 s auto-hide counts only while the game is
        // visible.
        mintime = new Cooldown(0.5f, false);
        maxtime = new Cooldown(15, false);
        curpos = position;
        PlayerControls.allowInput = false;
		
		GameSettings.SHOWHUD = false;

        // An almost transparent colour means "use the camera's background colour".
        if (backgroundColor.a < 0.1f)
            background.color = Camera.main.backgroundColor;
        else
            background.color = backgroundColor;

        // Adds the background's sorting order to every image so they draw above it.
        ReOrderSprites();

        if (sfxname != "none" && sound == null)
        {
            sfx = gameObject.AddComponent<SoundEffectsBank>();
            sound = sfx.SplashLogo(sfxname);

            foreach (CutsceneImage image in imgs)
                image.ListenTo(sound.SOURCE);

            // WAIT!
            playedSFX = false;
            // The sound is created paused and unpaused on the first frame after mintime that any
            // image is visible.
            sound.SOURCE.Pause();

            if (adjustMusicSettings)
            {
                StemHandler.AdjustToPlayer(false);
                StemHandler.Nothing(-1);
                StemHandler.Ambience(true);
            }
        }

    }

    void ReOrderSprites()
    {
        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].SetSortingOrder(background.sortingOrder);
        }
    }

    void Update()
    {
        // Cutscenes that can't be removed keep updating after done, so their sound fade still
        // runs.
        if (done && !cantRemove)
            return;

        mintime.Count();
        if (mintime.DONE)
        {
            if (SceneTransition.GAMEVISIBLE)
                maxtime.Count();

            if (!hidden)
                GameControls.ShowInputPromptJump(transform.position);

            if (maxtime.DONE || PlayerControls.AnyKey())
                HideAll();

            bool visible = false;
            for (int i = 0; i < imgs.Length; i++)
            {
                if (imgs[i].VISIBLE())
                {
                    visible = true;
                    break;
                }
            }
            // Images are never hidden in this mode, so visibility is forced off 0.5 s after
            // hiding. That sets done without fading the background or calling OnDone.
            if (hidden && cantRemove)
            {
                if (cantremoveTimer > 0.5f)
                    visible = false;
                else
                    cantremoveTimer += Time.unscaledDeltaTime;
            }

            if (!visible)
            {
                if (cantRemove)
                {
                    done = true;
                }
                else
                {
                    Color c = background.color;
                    if (fadeDelay > 0)
                    {
                        fadeDelay -= Time.unscaledDeltaTime;
                    }
                    else
                        c.a += -Time.unscaledDeltaTime * 2;
                    // The background fades at 2 alpha per second once fadeDelay has run out.
                    // OnDone runs once, when alpha reaches 0.
                    if (c.a < 0)
                    {
                        c.a = 0;
                        if (!done)
                            OnDone();
                    }
                    background.color = c;
                }
            }
            else if (sound != null && !playedSFX)
            {
                playedSFX = true;
                sound.SOURCE.UnPause();
            }
        }

        if (hidden && sound != null)
        {
            sound.SOURCE.volume = Mathf.Lerp(sound.SOURCE.volume, 0, 3 * Time.unscaledDeltaTime);
        }

        if (mintime.DONE)
            curpos = Vector2.Lerp(curpos, position, 12 * Time.unscaledDeltaTime);
    }

    void LateUpdate()
    {
        StayAtScreenPosition();
    }

    void StayAtScreenPosition()
    {
        float w = Screen.width;
        float h = Screen.height;

        Vector2 center = new Vector2(w, h) * 0.5f;

        // position runs from -1 to 1 per axis: (0,0) is the screen centre and (1,1) the top-right
        // corner.
        Vector2 screenPos = new Vector2(w * curpos.x, h * curpos.y) * 0.5f;

        Vector3 pos = Camera.main.ScreenToWorldPoint(screenPos + center);
        pos.z = 0;

        transform.position = pos;
    }

    void CenterOnScreen()
    {
        Vector2 pos = transform.position;

        pos = Vector2.Lerp(pos, CAM.position, 3 * Time.unscaledDeltaTime);

        transform.position = pos;
    }

    void HideAll()
    {
        // Runs once. Later calls only set hidden again.
        if (!hidden)
        {
            if (!cantRemove)
            {
                for (int i = 0; i < imgs.Length; i++)
                {
                    imgs[i].Hide();
                }
            }


            if (adjustMusicSettings)
                StemHandler.AdjustToPlayer(true);

            if (sallyCutscene)
                sfx.SkipSallyCutscene();
            else
                sfx.SkipBossCutscene();
        }

        hidden = true;
    }

    /// <summary>
    /// Gives back input and HUD, stops the sound and destroys the object.
    /// </summary>
    void OnDone()
    {
        done = true;

        PlayerControls.allowInput = true;
		GameSettings.SHOWHUD = true;

        if (adjustMusicSettings)
            StemHandler.RewindMusic();

        if (sound != null)
        {
            sound.SOURCE.Pause();
            sound.STOP();
        }

        Destroy(gameObject);
    }
    #endregion
}
