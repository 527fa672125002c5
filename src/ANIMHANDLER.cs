/*
 * Plays frame-based sprite animations on one or more SpriteRenderers, using a sprite set loaded
 * from Resources. Each named Anim entry holds a start index and a length into that set.
 * LoadAnimation makes one entry current. Update then steps it forward one frame each time the
 * accumulated time passes exposure, and SetCurSprites copies the matching sprite onto every
 * renderer. LoadSprites has to run before Update or SetCurSprites read the sprites array. Renderer
 * i takes its frame from a block offset by i animation lengths, so several layered parts can share
 * one sheet.
 */
using UnityEngine;
using System.Collections.Generic;

public class ANIMHANDLER : MonoBehaviour
{

    public SpriteRenderer[] rends;

    public ANIMHANDLER.Anim curanim;

    public List<Anim> anims;

    int extrapartoffset;

    /// <summary>
    /// Number of entries in anims that the name lookups scan; AddAnimation raises it by one with
    /// each Add.
    /// </summary>
    int count = 0;
    int framecount = 0;

    Sprite[] sprites;

    /// <summary>
    /// Seconds accumulated toward the next frame; exposure is how many seconds each frame stays on
    /// screen.
    /// </summary>
    public float timer = 0;
    public float exposure = 0.06f;

    /// <summary>
    /// When set, time comes from Time.unscaledDeltaTime, so changes to the time scale do not change
    /// the animation speed.
    /// </summary>
    public bool unscaled;
    /// <summary>
    /// Lets the animation keep advancing while GameControls.PAUSED is set.
    /// </summary>
    public bool updateWhenPaused;
    public class Anim
    {

        public int curframe = 0;
        public int startframe = 0;
        public int length = 0;
        public string name = "";
        public bool looped;
        public bool shouldloop = true;

        public Anim()
        {
            Setup("[UNINITIALIZED]", 0, 0);
        }

        public Anim(string name, int startframe, int length)
        {
            Setup(name, startframe, length);
        }

        /// <summary>
        /// Reading gives the absolute sprite index (startframe 4 and curframe 2 give 6), but
        /// writing sets the frame relative to startframe.
        /// </summary>
        public int Frame
        {
            get
            {
                return curframe + startframe;
            }
            set
            {
                curframe = value;
            }
        }

        public void Setup(string name, int startframe, int length)
        {
            this.name = name;
            this.startframe = startframe;
            this.length = length;
            curframe = 0;
            looped = false;
        }

        /// <summary>
        /// A random start picks any frame from 0 to length-1; either way looped is cleared.
        /// </summary>
        public void Start(bool randomstart)
        {
            if (randomstart)
            {
                curframe = Random.Range(0, length);
            }
            else
            {
                curframe = 0;
            }
            looped = false;
        }

        /// <summary>
        /// Past the last frame, a looping animation wraps to 0 and a non-looping one holds on
        /// length-1. In both cases looped becomes true and stays true until Start or Setup runs.
        /// </summary>
        public void NextFrame()
        {
            curframe++;

            if (curframe >= length)
            {
                if (shouldloop)
                {
                    curframe = 0;
                }
                else
                {
                    curframe = length - 1;
                }
                looped = true;
            }
        }
    }


    public void SetRenderers(SpriteRenderer[] rends, int extraoffset = 0)
    {
        this.rends = rends;
        extrapartoffset = extraoffset;
    }

    public int SpriteIndex
    {
        get
        {
            return curanim.Frame;
        }
    }
    public int AnimLength
    {
        get
        {
            return curanim.length;
        }
    }
    public bool OnLastFrame
    {
        get
        {
            return curanim.curframe == curanim.length - 1;
        }
    }
    public bool Looped
    {
        get
        {
            return curanim.looped;
        }
    }
    // Use this for initialization
    void Awake()
    {
        curanim = new Anim();
        anims = new List<Anim>();
        exposure = 0.06f;
        timer = 0;
        extrapartoffset = 16;
    }

    // Update is called once per frame
    void Update()
    {

        if (curanim.length > 0 && sprites.Length > 0)
        {


            if (!GameControls.PAUSED || updateWhenPaused)
            {
                if (unscaled)
                {
                    timer += Time.unscaledDeltaTime;
                }
                else
                {
                    timer += Time.deltaTime;
                }

                // Subtracting exposure keeps the leftover time. With exposure 0.06, a timer of
                // 0.07 keeps 0.01, but a timer of 0.20 still exceeds 0.06 after one subtraction
                // and is reset to 0, so only one frame is advanced per Update.
                if (timer > exposure)
                {
                    timer -= exposure;
                    if (timer > exposure)
                    {
                        timer = 0;
                    }
                    curanim.NextFrame();
                    SetCurSprites();
                }
            }
        }


    }

    void SetCurSprites()
    {
        if (sprites.Length == 0)
        {
            print("ANIMHANDLER: no sprites in anim..");
            return;
        }

        for (int i = 0; i < rends.Length; i++)
        {
            // With startframe 2, length 6 and curframe 1, renderer 0 gets sprite 3 and renderer 1
            // gets sprite 9; an index outside the array leaves that renderer's sprite unchanged.
            int pos = curanim.Frame + i * curanim.length;

            if (pos < sprites.Length && pos >= 0)
            {
                rends[i].sprite = sprites[pos];
            }
        }
    }


    /// <summary>
    /// Loads every Sprite under Resources/sprites/&lt;filename&gt;; a failed load only prints a
    /// message.
    /// </summary>
    public void LoadSprites(string filename)
    {
        sprites = Resources.LoadAll<Sprite>("sprites/" + filename);

        if (sprites == null || sprites.Length == 0)
        {
            print("couldn't load sprites in '" + filename + "'");

        }
    }

    /// <summary>
    /// A name already present is ignored, so the first definition under a name is kept. Otherwise
    /// the new entry is appended and immediately made current through LoadAnimation.
    /// </summary>
    public void AddAnimation(string animname, int startframe, int animlength, bool randstart = true)
    {

        for (int i = 0; i < count; i++)
        {
            if (anims[i].name == animname)
            {
                return;
            }
        }

        if (anims == null)
            anims = new List<Anim>();

        anims.Add(new Anim(animname, startframe, animlength));
        count++;
        LoadAnimation(animname, randstart);
    }

    public bool Contains(string name)
    {
        for (int i = 0; i < count; i++)
        {
            if (anims[i].name == name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Asking for the animation that is already current returns false without restarting it, so
    /// calling this every frame with the same name keeps playback running. An unknown name leaves
    /// the current animation in place but still refreshes the renderers.
    /// </summary>
    public bool LoadAnimation(string name, bool randomstart = true)
    {
        bool foundanim = false;
        if (curanim.name != name)
        {
            for (int i = 0; i < count; i++)
            {
                if (anims[i].name == name)
                {
                    curanim = anims[i];
                    curanim.Start(randomstart);
                    foundanim = true;
                }
            }
            SetCurSprites();

        }


        return foundanim;
    }

}
