/*
 * Holds a list of sprite frames and steps through them on a timer, looping back to the first frame
 * after the last one. Callers add frames with AddFrame, advance the clock with Update and read
 * CURRENTSPRITE.
 */
using UnityEngine;
using System.Collections.Generic;

public class DAnim
{
    public string name;
    float timer;
    int curframe;

    public int FRAMECOUNT
    {
        get
        {
            return frames.Count;
        }
    }

    public int CURFRAMEINDEX
    {
        get
        {
            return curframe;
        }
        set
        {
            curframe = value;
        }
    }

    List<DFrm> frames = new List<DFrm>();

    public Sprite CURRENTSPRITE
    {
        get
        {
            return frames[curframe].sprite;
        }
    }

    public void AddFrame(Sprite sprite)
    {
        frames.Add(new DFrm(sprite));
        SetLastFrame();
    }

    /// <summary>
    /// Re-marks every frame so only the final one has lastFrame set. For example, after the third
    /// AddFrame, frames 0 and 1 are false and frame 2 is true.
    /// </summary>
    void SetLastFrame()
    {
        int frc = frames.Count;
        for (int i = 0; i < frc; i++)
        {
            frames[i].lastFrame = (frc - 1 == i);
        }
    }

    public void Update(float time)
    {
        // With zero or one frame the timer stays put and curframe does not move.
        if (frames.Count > 1)
        {
            timer += time;
            DFrm frame = frames[curframe];
            if (timer > frame.exposure)
            {
                // Subtracting the exposure keeps the overshoot: with exposure 0.1 and timer 0.13,
                // 0.03 carries into the next frame. At most one frame advances per call.
                timer -= frame.exposure;
                curframe++;
                if (curframe >= frames.Count)
                {
                    curframe = 0;
                }
            }
        }
    }
}
