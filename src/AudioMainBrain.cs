/*
 * Holds scene-wide references to the audio mixer groups and exposes them through a static field
 * that each Awake sets to the instance that ran it.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioMainBrain : MonoBehaviour
{
    //singleton
    public static AudioMainBrain instance;

    // Mixers
    public AudioMixerGroup masterMixerGroup;
    public AudioMixerGroup bgmMixerGroup;
    public AudioMixerGroup sfxMasterMixerGroup;
    public AudioMixerGroup ambienceMixerGroup;

    public AudioMixerGroup lowPrioMixerGroup;
    public AudioMixerGroup midPrioMixerGroup;
    public AudioMixerGroup highPrioMixerGroup;


    private void Awake()
    {
        instance = this;
        
    }
}
