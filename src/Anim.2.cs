/*
 * Holds a list of sprite frames and steps through them by elapsed time. Each frame is shown for
 * its exposure times a shared multiplier. Callers set the current frame and reset time, then call
 * Update each tick and read CURRENTSPRITE.
 */
using System.Collections.Generic;
using UnityEngine;

public class Anim
{
    public string name;
    public List<Frm> frames = new List<Frm>();
    int curFrameIndex;
    float frameTime;

    public float exposureMod = 1f;

    public bool ONLASTFRAME
    {
        get { return curFrameIndex == FRAMECOUNT - 1; }
    }
    public int FRAMECOUNT
    {
        get { return frames.Count; }
    }
    public Sprite CURRENTSPRITE
    {
        get { return frames[curFrameIndex].sprite; }
    }
    public int CURFRAMEINDEX
    {
        get { return curFrameIndex; }
        set { curFrameIndex = value; }
    }

    public void AddFrame(Sprite sprite)
    {
        frames.Add(new Frm(sprite));
    }

    public void ResetTime()
    {
        frameTime = 0f;
    }

    public void Update(float dt, bool looping = true)
    {
        float exposure = frames[curFrameIndex].exposure;
        frameTime += dt;
        // The accumulator resets to zero rather than carrying the excess, so with exposure 0.06
        // and exposureMod 2 a frame holds until more than 0.12s has built up.
        if (frameTime > exposure * exposureMod)
        {
            frameTime = 0f;
            if (curFrameIndex < frames.Count - 1)
            {
                curFrameIndex++;
            }
            else
            {
                if (looping)
                {
                    curFrameIndex = 0;
                }
            }
        }
    }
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
