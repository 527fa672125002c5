/*
 * Gives a UI element a wobble angle, a normalized tilt value and a shake offset, all scaled by a
 * boost factor that decays back to 1. The SoundReaction and RanDir components are found or added
 * on the first Update, so until then every query returns zero.
 */
using UnityEngine;

public class ButtonWobble : MonoBehaviour {

    private RanDir rd;
    private RanDir an;
    private SoundReaction sr;
    private float mod;
    bool addedSR = false;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (!addedSR)
        {
            sr = GetComponent<SoundReaction>() ?? gameObject.AddComponent<SoundReaction>();
            sr.ListenToEverything();
            rd = GetComponent<RanDir>() ?? gameObject.AddComponent<RanDir>();
            an = GetComponent<RanDir>() ?? gameObject.AddComponent<RanDir>();

            rd.unscaledByTime = true;
            an.unscaledByTime = true;
            addedSR = true;
        }
        // Eases mod toward 1 in unscaled time, so pausing does not freeze it; at 60 fps the step
        // is about 0.2, taking a boost of 4 to 3.4 in one frame.
        mod = Mathf.Lerp(mod, 1f, Time.unscaledDeltaTime * 12);
	}

    public void Boost()
    {
        mod = 4f;
    }

    public float Angle(float f)
    {
        Vector2 vec = Vector2.zero;
        if (addedSR) { 
            if (f < 0.01f)
            {
                sr.Pause();
            }
            if (f > 0.01f)
            {
                sr.Resume();
            }


            vec = an.DIR * 0.1f * mod * sr.Sine(mod) + Vector2.right;
            an.SetSpeed(8 * mod * f);
        }
        return Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;

    }
    public float Value(float f)
    {
        Vector2 vec = Vector2.zero;
        if (addedSR) { 
            if (f < 0.01f)
            {
                sr.Pause();
            }
            if (f > 0.01f)
            {
                sr.Resume();
            }


            vec = an.DIR * 0.1f * mod * sr.Sine(mod) + Vector2.right;
            an.SetSpeed(8 * mod * f);
        }
        // Uses the same vector as Angle, but divides the degrees by 180; since Atan2 yields -180
        // to 180 degrees, the result lies between -1 and 1.
        return (Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg) / 180;
    }


    public Vector2 Offset(float f)
    {
        if (addedSR) { 
            rd.SetSpeed(5.4123125f * mod * f);
            return sr.Shaking() * mod * 8;
        }
        return Vector2.zero;
    }

}
