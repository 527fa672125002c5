/*
 * Drives the expression of a face made of WhaleFacePlate parts that register themselves through
 * AddFacePart. LoadEmotion maps the current emotion to one eye call and one mouth call on every
 * part. Each part ignores the calls that don't match its type. Talk switches mouths to the talking
 * animation and plays a sound. StopTalking restores the current emotion. Pressing R picks a random
 * emotion.
 */
using System.Collections.Generic;
using UnityEngine;

public class WhaleFace : MonoBehaviour
{
    public enum WhaleFaceState
    {
        Neutral,
        Happy,
        Sad,
        Angry,
    }

    public enum SallyEmotions
    {
        idle,
        happy,
        sad,
        surprised,
        happySurprised,
        sadSurprised,
        idleSad,
        lipBiting,
        sadLipBiting,
        ashamed,
        /// <summary>
        /// Everything below this value is picked by RandomEmotion. tiredHappy shares this value, so
        /// the tired emotions are only reached by setting emotions directly.
        /// </summary>
        EMOTION_LIMIT,
        tiredHappy = EMOTION_LIMIT,
        tiredSurprised,
        tiredSad,
        tiredNeutral
    }

    public SallyEmotions emotions;

    List<WhaleFacePlate> faceParts = new List<WhaleFacePlate>();

    SoundEffectsBank sfx;
    public IndependentFlickerColor flicker;

    void Start()
    {
        // The sound bank is created at runtime, so Talk before Start has no sfx.
        sfx = gameObject.AddComponent<SoundEffectsBank>();

        flicker = GetComponent<IndependentFlickerColor>();
    }

    void Update()
    {
        if (Input.GetKeyDown("r"))
        {
            RandomEmotion();
        }
    }

    public void AddFacePart(WhaleFacePlate wfp)
    {
        faceParts.Add(wfp);
    }

    public void RandomEmotion()
    {
        int last = (int)SallyEmotions.EMOTION_LIMIT;
        // The integer Range excludes its upper bound, so only values 0 to 9 are drawn, never a
        // tired one.
        emotions = (SallyEmotions)UnityEngine.Random.Range(0, last);

        LoadEmotion();
    }

    public void Talk()
    {
        foreach (WhaleFacePlate wfp in faceParts)
        {
            wfp.TalkingMouth();
        }

        sfx.SallySpeak();
    }

    public void StopTalking()
    {
        // Re-applying the emotion replaces the talking mouth.
        LoadEmotion();
    }

    public void LoadEmotion()
    {
        foreach (WhaleFacePlate wfp in faceParts)
        {
            switch (emotions)
            {
                case SallyEmotions.idle:
                    wfp.IdleEyes();
                    wfp.HappyMouth();
                    break;
                case SallyEmotions.happy:
                    wfp.HappyEyes();
                    wfp.HappyMouth();
                    break;
                case SallyEmotions.sad:
                    wfp.SadEyes();
                    wfp.SadMouth();
                    break;
                case SallyEmotions.surprised:
                    wfp.IdleEyes();
                    wfp.OpenMouth();
                    break;
                case SallyEmotions.happySurprised:
                    wfp.HappyEyes();
                    wfp.OpenMouth();
                    break;
                case SallyEmotions.sadSurprised:
                    wfp.SadEyes();
                    wfp.OpenMouth();
                    break;
                case SallyEmotions.idleSad:
                    wfp.IdleEyes();
                    wfp.SadMouth();
                    break;
                case SallyEmotions.lipBiting:
                    wfp.IdleEyes();
                    wfp.SlitMouth();
                    break;
                case SallyEmotions.sadLipBiting:
                    wfp.SadEyes();
                    wfp.SlitMouth();
                    break;
                case SallyEmotions.ashamed:
                    wfp.SadEyes(); wfp.HappyMouth();
                    break;
                // This label also covers tiredHappy, which has the same value.
                case SallyEmotions.EMOTION_LIMIT:
                    wfp.TiredEyes();
                    wfp.HappyMouth();
                    break;
                case SallyEmotions.tiredSad:
                    wfp.TiredEyes();
                    wfp.SadMouth();
                    break;
                case SallyEmotions.tiredSurprised:
                    wfp.TiredEyes();
                    wfp.OpenMouth();
                    break;
                // Gives the same expression as tiredSurprised.
                case SallyEmotions.tiredNeutral:
                    wfp.TiredEyes();
                    wfp.OpenMouth();
                    break;
                default:
                    break;
            }
        }
    }
}
