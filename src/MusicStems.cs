/*
 * Plays all music stems in sync and fades individual stems in and out to change the mood. Start
 * creates one looping AudioSource per clip, all at the same random offset, and stores the instance
 * in the static ms field that every static method uses. Each frame, Update picks calm, combat or
 * hurt unless ManualHandling was called. It then moves each source's volume toward its target in
 * vol and glides pitch toward pitchTarget.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;



public class MusicStems : MonoBehaviour {
	public AudioClip[] stems;
	public int ambience;
	public int[] calm;
	public int[] combat;
	public int[] hurt;
	
	
	
	public static AudioSource SRC(int i) {
		return ms.auds[i];
	}
	
	AudioSource[] auds;
	
	private float[] vol;
	private static MusicStems ms;

	private bool manualHandling;
	private bool wasCinematic;
	
	public static void ManualHandling() {
		ms.manualHandling = true;

	}
	
	private int n;
	void Start() {
		ms = this;
		pitch = 1.0f;
			pitchTarget = 1.0f;
		n = stems.Length;
		auds = new AudioSource[n];
		vol = new float[n];
		
		float l = stems[0].length;
		// A shared start point, wrapped by each clip's own length, keeps stems of different
		// lengths aligned.
		float start = Random.Range(0.0f, l-1.0f);
		for(int i=0;i<n;i++) {
			
			
			auds[i]= gameObject.AddComponent<AudioSource>();
			auds[i].clip = stems[i];
			auds[i].time = start%stems[i].length;
			auds[i].Play();
			auds[i].loop = true;
			
			auds[i].outputAudioMixerGroup = AudioMainBrain.instance.bgmMixerGroup;
			
			
			vol[i] = 1.0f;
		}
		
		AmbienceOnly();
		AdjustVolumesNow();
	}
	
		float pitch = 1.0f;
		float pitchTarget;
		
    void Update() {

        if (!manualHandling)
        {
            if (GameControls.CINEMATIC)
            {
                LoadCalm();
            }
            else
            {
                // Because && binds tighter than ||, a running combo alone is enough for combat.
                // Otherwise combat needs both a head and a gun, and enemies without both give
                // hurt.
                if (GameControls.ENEMIESONSCREEN > 0 || StateSaver.COMBO.CURRENT > 0)
                {
                    if (GameControls.player.HASHEAD && GameControls.player.HASGUN || StateSaver.COMBO.CURRENT > 0)
                    {
                        LoadCombat();
                    }
                    else
                    {
                        LoadHurt();
                    }
                }
                else
                {
                    LoadCalm();
                }
            }
        }

		// On leaving a cinematic, volumes and pitch jump straight to their targets instead of
		// fading.
		if(wasCinematic && !GameControls.CINEMATIC) {
			AdjustVolumesNow();
		}
			wasCinematic = GameControls.CINEMATIC;
		
		// Pitch eases toward its target using unscaled time, then is multiplied by timeScale so
		// slow motion also lowers the music.
		float xx = 1f*Time.unscaledDeltaTime;
		pitch = Mathf.Lerp(pitch,pitchTarget,xx);
		for(int i=0;i<n;i++) {
			
			auds[i].pitch = pitch * Time.timeScale;
			
			float dif = vol[i] - auds[i].volume;
			
    		// The volume step is capped at deltaTime, so a full fade from 0 to 1 takes one second
    		// of scaled time.
    		float d = Time.deltaTime * 1.0f;
    		auds[i].volume += Mathf.Clamp(dif, -d, d);
		
		}
		

		
	}
	
	public static void SetPitch(float p) {
		ms.pitchTarget = p;
	}
	public static void SetVolume(int index, float vol) {
		// Indexes at or past the stem count are ignored.
		if(index < ms.n) {
			ms.vol[index] = vol;
		}
	}
	
	public static void ToggleStem(int i) {
		if(i <ms.n) {
			// Toggling treats any target below 0.5 as off and sets it to full, and anything else
			// to silent.
			if(ms.vol[i]<0.5f) {
				ms.vol[i] = 1.0f;
			} else {
				ms.vol[i] = 0.0f;
			}
		}
	}
	
	public static void AdjustVolumesNow() {
		for(int i=0;i<ms.n;i++) {
			ms.auds[i].volume = ms.vol[i];
			ms.auds[i].pitch = ms.pitch;
		}
	}
	
	void OnlyAmbience() {
		for(int i=0;i<n;i++) {
			SetVolume(i, 0.0f);
		}		
		SetVolume(ambience,1.0f);
	}
	
	void LoadMood(int[] s) {
		// Every stem is silenced first, so only the ambience stem and the mood's listed stems stay
		// audible.
		OnlyAmbience();
		foreach(int i in s) {
			SetVolume(i,1.0f);
		}		
	}
	
	
	public static void AmbienceOnly() {
		ms.OnlyAmbience();
	}
	public static void LoadCalm() {
		ms.LoadMood(ms.calm);
	}
	public static void LoadCombat() {
		ms.LoadMood(ms.combat);
	}
	public static void LoadHurt() {
		ms.LoadMood(ms.hurt);
	}
}


public class SeperateSconCreator : MonoBehaviour {
	public SCON scon;
	public string spritesheet = "sprites";
	
	public event CreatorEvent OnCreated;
	public delegate void CreatorEvent(SeperateSconCreator creator);
	
	void Awake() {
		StartCoroutine("CreateSCON");
	}
	
	/// <summary>
	/// Waits one fixed update, adds a child named "torso", then builds the SCON on this object from
	/// the spritesheet. OnCreated fires only after the SCON is assigned.
	/// </summary>
	IEnumerator CreateSCON() {
		yield return new WaitForFixedUpdate();
		
			GameObject g = new GameObject("torso");
				g.transform.SetParent(transform,false);
		scon = AnimationBrain.CreateScon(gameObject, spritesheet, true, true);
			
		if(OnCreated != null) {
			OnCreated(this);
		}
	}
	
}
