/*
 * Samples the spectrum of one AudioSource, or of everything the listener hears, each frame and
 * turns it into motion values. A summed loudness drives a phase for Sine and Cos, while a peak
 * follower that decays produces random shake offsets and peak flags. Activation fades in while
 * sound is present and out when it stops, scaling the outputs.
 */
using UnityEngine;

public class SoundReaction : MonoBehaviour
{

    public AudioSource sfx;
    private float[] samples;
    float sum;
    float cur;
    float cursum;
    float max;
    float min = 2;
    float draggingMax;
    float activation;
    float sumStartOffset;
    float reactionDelay;
    Vector2 shake;

    bool unscaled = true;

    public bool audioListener;

    bool peaking;

    bool paused;

    void Start()
    {
        samples = new float[64];
        // A random, large negative phase start keeps separate instances from swaying in step.
        sumStartOffset = Random.Range(-99999f, -88888f);
    }

    void Update()
    {

        if (paused) return;
        
        if(!unscaled && GameControls.PAUSED) return;

     

        if (audioListener)
        {
            AudioListener.GetSpectrumData(samples, 0, FFTWindow.Rectangular);
            // Activation eases toward 1 at a rate of 6 per unscaled second, and toward 0 when the
            // source stops.
            activation = Mathf.Lerp(activation, 1, 6 * Time.unscaledDeltaTime);
        }
        else
        {
            if (sfx != null && sfx.isPlaying)
            {
               
                sfx.GetSpectrumData(samples, 0, FFTWindow.Rectangular);
                activation = Mathf.Lerp(activation, 1, 6 * Time.unscaledDeltaTime);

            }
            else activation = Mathf.Lerp(activation, 0, 6 * Time.unscaledDeltaTime);
        }
        

        cursum = 0;
        // Bins 0 to 3 are left out of the loudness sum.
        for (int i = 4; i < samples.Length; i++)
        {
            cur = samples[i];

            cursum += cur;
            // sum never resets, so it keeps growing as a phase: louder sound advances Sine and Cos
            // faster.
            sum += cur;

        }

        if (cursum > max) max = cursum;

        peaking = false;

        // A new peak above the decaying follower picks a fresh shake direction, at most once every
        // 0.1 s.
        if (cursum > draggingMax)
        {
            if (reactionDelay < 0)
            {
                shake = Random.insideUnitCircle;
                reactionDelay = 0.1f;
                peaking = true;
            }

            draggingMax = cursum;



        }

        if (draggingMax > 0)
        {
            // The follower falls at four times the running max per second, so shake dies out
            // quickly after a hit.
            draggingMax -= Time.unscaledDeltaTime * max * 4;
        }
        else draggingMax = 0;

        if (max > 0)
        {
            max -= Time.unscaledDeltaTime * 0.2f;
        }
        else max = 0;


        if (reactionDelay > -1)
        {
            reactionDelay -= Time.unscaledDeltaTime;
        }


    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public void PauseWithGame(bool value = true)
    {
        unscaled = !value;
    }


    public void StopListening()
    {
        audioListener = false;
        sfx = null;
    }

    public void ListenTo(AudioSource sfx)
    {
        audioListener = false;
        this.sfx = sfx;
    }

    public void ListenTo(SFX sfx)
    {
        audioListener = false;
        this.sfx = sfx.SOURCE;
    }

    public void ListenTo(SoundEffectsBank sfx)
    {
        audioListener = false;
        this.sfx = sfx.sfx.SOURCE;
    }

    public void ListenToEverything()
    {
        audioListener = true;
    }


    float A()
    {
        // Above a loudness of 2 the sway is muted to 0.
        if (cursum > min) return 0;
        return activation;
    }

    public float Sine(float timeMod = 1)
    {

        return Mathf.Sin(((sum * timeMod) + sumStartOffset)) * A();
    }

    public float Cos(float timeMod = 1)
    {

        return Mathf.Cos(((sum * timeMod) + sumStartOffset)) * A();
    }

    public Vector2 Shaking()
    {
        return shake * draggingMax * activation;
    }

    public bool Peaking()
    {
        // Only counts as a peak when the new peak is at least 80% of the slowly decaying running
        // maximum.
        return peaking && cursum > max * 0.8f;
    }


}
