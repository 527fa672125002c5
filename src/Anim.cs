/*
 * Plays a list of sprite frames. AddFrame appends a frame with a fixed 0.06 second exposure and
 * re-marks which frame is last. Update adds elapsed time to a timer and steps to the next frame
 * once the timer passes the current frame's exposure times exposureMod. Looping wraps back to
 * frame 0. Without looping, the animation stays on its final frame while the timer keeps growing,
 * and ONLASTFRAME reads that timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class Anim
{
    #region Variables
    public string name;

    List<Frm> frames = new List<Frm>();

    float timer;
    int curframe;

    public float exposureMod = 1;

    public int FRAMECOUNT { get { return frames.Count; } }
    #endregion

    #region Functions
    /// <summary>
    /// True once the final frame has run past its plain exposure; unlike Update, this check does
    /// not apply exposureMod.
    /// </summary>
    public bool ONLASTFRAME { get { return curframe == frames.Count - 1 && timer > CURFRAME.exposure; } }

    public int CURFRAMEINDEX
    {
        get { return curframe; }
        set
        {
            curframe = value;
        }
    }

    public Sprite CURRENTSPRITE { get { return frames[curframe].sprite; } }
    Frm CURFRAME { get { return frames[curframe]; } }

    public void AddFrame(Sprite sprite)
    {
        frames.Add(new Frm(sprite));
        SetLastFrame();
    }
    void SetLastFrame()
    {
        for (int i = 0, c = frames.Count; i < c; i++)
        {
            // Only the highest index is flagged, so each add clears the flag on the frame that was
            // previously last.
            frames[i].lastFrame = (c - 1 == i);
        }
    }

    bool onlastframe { get { return curframe == frames.Count - 1; } }

    public void Update(float time, bool looping = true)
    {
        if (onlastframe && !looping)
        {
            timer += time;
            return;
        }
        // With zero or one frame nothing advances, so a single-frame animation just holds that
        // frame.
        if (frames.Count > 1)
        {
            timer += time;
            // Subtracting the exposure rather than zeroing the timer carries leftover time into
            // the next frame. For example, exposure 0.06 with mod 1 and a timer of 0.07 leaves
            // 0.01. At most one frame is advanced per call.
            if (timer > CURFRAME.exposure * exposureMod)
            {
                timer -= CURFRAME.exposure * exposureMod;
                curframe++;
                if (curframe >= frames.Count && looping)
                    curframe = 0;
            }
        }
    }

    public void ResetTime()
    {
        timer = 0;
    }
    #endregion

}

public class Frm
{
    public bool lastFrame;
    public float exposure;
    public Sprite sprite;

    public Frm(Sprite sprite)
    {
        this.sprite = sprite;
        exposure = 0.06f;
    }
}
