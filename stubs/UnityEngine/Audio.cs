// Stand-in for Unity's audio: sources keep their clip, volume, pitch and playing state, and
// nothing is heard. Clips are silent.
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum FFTWindow { Rectangular, Triangle }

    public partial class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here, unlike Unity, where length is the clip's real
        /// duration.
        /// </summary>
        public float length = 1f;
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, panStereo, maxDistance = 500f, time;
        public bool loop;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;
        public AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }
        bool paused;

        public void Play() { isPlaying = true; paused = false; time = 0f; }
        public void Stop() { isPlaying = false; paused = false; time = 0f; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }

        /// <summary>Silence: every band is zero.</summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }

        void Update()
        {
            if (!isPlaying) return;
            // Play time follows scaled frame time, so it halts at timeScale 0; Unity playback
            // ignores timeScale.
            time += Time.deltaTime * pitch;
            if (clip != null && time >= clip.length)
            {
                if (loop) time -= clip.length;
                else { isPlaying = false; time = 0f; }
            }
        }
    }

    public partial class AudioListener : Behaviour
    {
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
    }

    public partial class AudioLowPassFilter : Behaviour { public float cutoffFrequency = 5000f; }
    public partial class AudioDistortionFilter : Behaviour { public float distortionLevel = 0.5f; }
    public partial class AudioChorusFilter : Behaviour { }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixerGroup : Object { }
}
