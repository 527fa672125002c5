/*
 * Plays a song as looping stems that start together, mixing them only by fading each source's
 * volume toward on or off. One instance is kept across scene loads. A second one with the same
 * stems destroys itself; with different stems it replaces the old one, which fades out and
 * destroys itself. Each frame it follows the camera, sets switches from combo, cinematic and enemy
 * state, and eases every volume toward its switch target. Static calls change switches, fade
 * speed, pitch, ducking and listener filters.
 */
using System.Collections.Generic;
using UnityEngine;

public class StemHandler : MonoBehaviour
{

    /// <summary>
    /// The single active instance; every static method uses it directly.
    /// </summary>
    private static StemHandler inst;

    private static int STARTINDEX
    {
        get
        {
            // When stem 0 is ambience, Nothing starts from 1 and leaves it alone.
            return inst.hasAmbience ? 1 : 0;
        }
    }



    private bool DUCKING
    {
        get { return ducktime > 0; }
    }


    public bool muted;
    private bool[] switches;
    private bool dying;
    private bool dead;
    private float fadespeed = 4;

    public bool adjustToPlayer = true;

    bool inv;


    public bool pitchWithCombo = true;

    public bool hasAmbience = true;

    float ducktime;
    
    public List<AudioClip> stems = new List<AudioClip>();

    private List<AudioSource> srcs = new List<AudioSource>();

    AudioLowPassFilter lowpass;

    AudioDistortionFilter distortion;

    AudioChorusFilter chorus;


    AudioListener listener;


    float lpco = 0;
    bool pitchwithvolume = false;

    float curpitch = 1;

    void Awake()
    {
        print("stemhandler waking up");
        if (inst != null)
        {
           
            bool isSame = false;
            // The loop indexes inst.stems with this list's count, so the old instance must have
            // exactly as many stems.
            if (stems != null && inst.stems != null && stems.Count == inst.stems.Count)
            {
                isSame = true;
                for (int i = 0; i < stems.Count; i++)
                {
                    if (inst.stems[i] == null || stems[i].name != inst.stems[i].name)
                    {
                        isSame = false;
                        break;
                    }
                }
            }
            
            if (isSame)
            {
                // Same song already playing: the new object is removed so the music carries on
                // without a restart.
                DestroyImmediate(gameObject);
            }
            else
            {
                // The old instance fades to silence in its own Update and is destroyed once every
                // source is silent.
                inst.dying = true;
                inst.muted = true;
                inst = this;
            }


        }
        else
        {
            inst = this;
        }

        if (inst == this)
        {
            DontDestroyOnLoad(gameObject);
            switches = new bool[stems.Count];


            for (int i = 0; i < stems.Count; i++)
            {
                switches[i] = false;
                AudioSource src = gameObject.AddComponent<AudioSource>();
                src.clip = stems[i];
                if (i == 0 && stems.Count > 1)
                {
                    // Only the first stem starts at a random point, and only when there are other
                    // stems.
                    src.time = Random.Range(0, stems[i].length);
                }
                // Every stem plays from the start at volume 0, so switching one on later is just a
                // fade and the stems stay in time.
                src.Play();
                src.volume = 0;
                src.loop = true;
                srcs.Add(src);

            }

            //Switch to the first switch which should always be on
            switches[0] = true;
            RewindMusic(-1);
            Nothing(-1);
        }
    }

    void Start()
    {
        listener = FindObjectOfType<AudioListener>();

        // Filters are only added when missing; if the listener already has one, the field stays
        // null and LowPass or Distortion return without doing anything.
        if (listener.GetComponent<AudioLowPassFilter>() == null)
        {
            lowpass = listener.gameObject.AddComponent<AudioLowPassFilter>();
            lowpass.enabled = false;
        }

        if (listener.GetComponent<AudioDistortionFilter>() == null)
        {
            distortion = listener.gameObject.AddComponent<AudioDistortionFilter>();
            distortion.enabled = false;
        }
    }

    public static void LowPass(int cutoff = 2000)
    {
        if (inst == null || inst.lowpass == null) return;

        // Applies the previous eased cutoff, then moves it toward the target, so this has to be
        // called every frame. From 0 toward 2000 with 0.1 s per frame, the next value is 600.
        inst.lowpass.cutoffFrequency = Mathf.CeilToInt(inst.lpco);
        inst.lowpass.enabled = (cutoff > 0);
        inst.lpco = Mathf.Lerp(inst.lpco, cutoff, 3 * Time.unscaledDeltaTime);

    }

    public static void Distortion(float amount)
    {
        if (inst == null || inst.distortion == null) return;


        inst.distortion.distortionLevel = amount;
        inst.distortion.enabled = (amount > 0);

    }

    void Update()
    {
        Vector2 camPos = Camera.main.transform.position;

        transform.position = camPos;

        if (pitchWithCombo && StateSaver.COMBO!=null)
        {
            float a = Mathf.Clamp(StateSaver.COMBO.CURRENT - 5, 0, 50);
            // Above a combo of 5, pitch rises 0.03 for every 5 combo, up to a combo of 55: combo
            // 15 gives a = 10 and a target pitch of 1.06.
            curpitch = Mathf.Lerp(curpitch, 1 + (a / 5f) * 0.03f, 12 * Time.deltaTime);
        }

        if (adjustToPlayer && (!dying))
        {
            if ((GameControls.player == null || !GameControls.player.life.DEAD))
            {
                AdjustToPlayer();
            }
          
           
        }

        if (inv && StateSaver.COMBO != null && StateSaver.COMBO.CURRENT == 0)
        {
            StopInvi();
        }

        AdjustVolumes();



        if (DUCKING) ducktime -= Time.unscaledDeltaTime * 3f;

        if (dying && dead)
        {
            // Only a replaced instance whose sources have all faded to zero is destroyed here.
            Destroy(gameObject);

        }

    }

    private void OnLevelWasLoaded(int i)
    {
        PlayerBackAlive();
        listener = FindObjectOfType<AudioListener>();

        if (listener.GetComponent<AudioLowPassFilter>() == null)
        {
            lowpass = listener.gameObject.AddComponent<AudioLowPassFilter>();
            lowpass.enabled = false;
        }

        if (listener.GetComponent<AudioDistortionFilter>() == null)
        {
            distortion = listener.gameObject.AddComponent<AudioDistortionFilter>();
            distortion.enabled = false;
        }

    }


    public static void AdjustToPlayer(bool value)
    {
        inst.adjustToPlayer = value;
    }

    void AdjustToPlayer()
    {
        Player p = GameControls.player;

        // Priority: combo of 10 or more, then any combo, then cinematic, then enemies on screen,
        // then calm.
        if (StateSaver.COMBO != null && StateSaver.COMBO.CURRENT > 0)
        {
            if (StateSaver.COMBO.CURRENT >= 10)
            {
                Invincible();
            }
            else
            {
                Everything();

            }


        }
        else if(GameControls.CINEMATIC)
        {
            NoHead();
        }
        else if (GameControls.ENEMIESONSCREEN > 0&&p != null&&p.HASEVERYTHING)
        {
            Everything();

        }
        else if (GameControls.ENEMIESONSCREEN > 0)
        {
            NoDrums();
        }
        else
        {
            NoHead();

        }
    }


 


    void AdjustVolumes()
    {

        float vol = 1;

        if (muted)
        {
            vol = 0;
        }


        // Starts true and is cleared by any source that is still audible or still fading in.
        dead = true;
        if (dying)
        {
            // A fading-out instance speeds its fade the longer it lasts.
            fadespeed += Time.unscaledDeltaTime * 0.5f;
        }
        


        for (int i = 0; i < srcs.Count; i++)
        {

            float swipp = 0;

            if (switches[i])
            {
                swipp = 1;
            }

            else
            {
                swipp = 0;
            }


            float targ = vol * swipp;

            // While ducking, every target is halved.
            if (DUCKING) targ *= 0.5f; 

            float fade = Time.unscaledDeltaTime * fadespeed;
            float gameadjust = 1f;
            if(GameSettings.SETTINGS != null)
            {
                gameadjust = GameSettings.SETTINGS.MUSIC;
            }

            // Cutscenes that lower the music silence every stem except stem 0.
            if(i > 0 && CutsceneManager.CUTSCENE && CutsceneManager.LOWERMUSIC)
            {
                gameadjust = 0;
            }

            srcs[i].volume = Mathf.Lerp(srcs[i].volume, targ * gameadjust, fade);
            // Stem 0 keeps its own pitch; the others follow the combo pitch or their volume.
            if (i > 0)
            {
                if (pitchwithvolume)
                {
                    // After PlayerDeath, pitch follows volume, so stems fading out also slow to a
                    // stop.
                    srcs[i].pitch = srcs[i].volume;
                }
                else
                {
                    srcs[i].pitch = curpitch;
                }
            }


            // Quiet stems with an off target snap to exactly 0, which also lets dead stay true.
            if (targ < 0.1f && srcs[i].volume < 0.001f)
            {
                srcs[i].volume = 0;
            }
            else
            {
                dead = false;
            }

        }
    }

    public static void SetVolumes(float vol)
    {
        for (int i = 0; i < inst.switches.Length; i++)
        {
            if (inst.switches[i])
            {
                // Set directly, but AdjustVolumes blends from this value back toward its target on
                // later frames.
                inst.srcs[i].volume = vol * GameSettings.SETTINGS.master * GameSettings.SETTINGS.music;
            }
        }
    }
    public static void SetVolumes(int i, float vol)
    {
        if (inst.switches[i])
        {
            inst.srcs[i].volume = vol * GameSettings.SETTINGS.master * GameSettings.SETTINGS.music;
        }
    }

    public static float VolumeOf(int index)
    {
        return inst.srcs[index].volume;
    }
    
    public static void Nothing(float fadespeed = -1)
    {
        if (fadespeed > 0) inst.fadespeed = fadespeed;

        for (int i = STARTINDEX; i < inst.switches.Length; i++)
        {
            inst.switches[i] = false;
        }
    }

    public static void Ambience(bool on)
    {
        inst.switches[0] = on;

    }

    public static void Invincible()             //locks to an instrument
    {
        inst.fadespeed = 60;
        // Clears every stem from STARTINDEX, then turns on only stem 4, with a fade fast enough to
        // switch almost at once.
        Nothing(-1);

        if (inst.switches.Length > 4)
        {
            inst.switches[4] = true;
        }
        inst.inv = true;

    }

    /// <summary>
    /// Of stems 1 to 4, only stem 2 stays on.
    /// </summary>
    public static void NoHead()
    {
        inst.fadespeed = 4;

        if (inst.switches.Length == 5) inst.switches[4] = false;

        if (inst.switches.Length > 1)
        {
            inst.switches[1] = false;

        }
        if (inst.switches.Length > 2)
        {
            inst.switches[2] = true;

        }

        if (inst.switches.Length > 3)
        {
            inst.switches[3] = false;

        }
        if (inst.switches.Length > 4)
        {
            inst.switches[4] = false;

        }

    }

    /// <summary>
    /// Of stems 1 to 4, stems 2 and 3 are on, faded at 12.
    /// </summary>
    public static void NoDrums()
    {
        inst.fadespeed = 12;

        if (inst.switches.Length == 5) inst.switches[4] = false;

        if (inst.switches.Length > 1)
        {
            inst.switches[1] = false;

        }
        if (inst.switches.Length > 2)
        {
            inst.switches[2] = true;

        }

        if (inst.switches.Length > 3)
        {
            inst.switches[3] = true;

        }
        if (inst.switches.Length > 4)
        {
            inst.switches[4] = false;

        }

    }

    public static void Everything()
    {
        inst.fadespeed = 4;

        if (inst.switches.Length == 5) inst.switches[4] = false;

        if (inst.switches.Length >= 3)
        {
            // Turns on stems 1 through the second to last; the last stem is turned off when there
            // are exactly five and left as it was otherwise.
            for (int i = 1; i < inst.switches.Length - 1; i++)
            {
                inst.switches[i] = true;
            }
        }
        else
        {
            // With one or two stems, all of them, including stem 0, are turned on.
            for (int i = 0; i < inst.switches.Length; i++)
            {

                inst.switches[i] = true;
            }
        }
    }

    static void StopInvi()
    {
        if (inst.inv)
        {
            inst.inv = false;
            // Leaving invincible mode lines every stem up with stem 4's playback time.
            if (inst.srcs.Count > 4) RealignStems(4);
        }
    }

    public static void Activate(int i)
    {

        inst.switches[i] = true;

    }
    public static void Deactivate(int i)
    {

        inst.switches[i] = false;
    }



    public static void RewindMusic(int index = -1)
    {

        if (index < 0)
        {
            for (int i = 0; i < inst.srcs.Count; i++)
            {

                inst.srcs[i].time = 0;

            }
        }
        else
        {
            inst.srcs[index].time = 0;
        }


    }

    public static void SetLooping(bool val, int stem)
    {
        inst.srcs[stem].loop = val;
    }

    public static void RewindAmbience()
    {
        inst.srcs[0].time = 0;
    }



    public static void Duck(float time)
    {
        for (int i = 0; i < inst.switches.Length; i++)
        {
            if (inst.switches[i] && inst.srcs[i] != null)
            {
                // Active stems drop at once, then the halved target holds them down until ducktime
                // runs out at three units per unscaled second; Duck(3) lasts about one second.
                inst.srcs[i].volume = 0.2f * GameSettings.SETTINGS.MUSIC;
            }
        }

        inst.ducktime = Mathf.Max(inst.ducktime, time);
    }

    public static AudioSource GetSource(int index)
    {
        return inst.srcs[index];
    }

    public static void PlayerDeath()
    {
        // Runs once per death: stems fade slowly while their pitch drops with their volume.
        if (!inst.pitchwithvolume)
        {
            inst.pitchwithvolume = true;
            inst.fadespeed = 1;
            StemHandler.Nothing();
        }

    }

    public static void PlayerBackAlive()
    {

        if (inst != null)
        {
           
            inst.pitchwithvolume = false;
            // Restores pitch following the combo and the normal fade speed; it also runs on every
            // scene load.
            inst.fadespeed = 4;
        }
    }

    /// <summary>
    /// Realigns the stems to avoid multi track phasing
    /// </summary>
    public static void RealignStems(int index = 1)
    {
        print("realigning stems");
        // Copies the playback time of the chosen stem to every stem from 1 up and resets their
        // pitch; stem 0 is left as it is.
        float maxL = inst.srcs[index].time;
        for (int i = 1; i < inst.stems.Count; i++)
        {

            inst.srcs[i].time = maxL;
            inst.srcs[i].pitch = 1;
        }
    }

    public static void BossDeath()
    {
        inst.fadespeed = 2;
        StemHandler.Nothing();
        // Turns off automatic switching so the faded-out stems stay off.
        inst.adjustToPlayer = false;

    }
    
    
    


}
