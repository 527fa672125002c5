/*
 * Plays named sound effects on an attached AudioSource, with a shared cache of clips from
 * Resources "sfx" and a lazily built pool of 256 sources under one container object. PLAY finds or
 * loads the clip, sets pitch, volume and stereo pan from screen position, then starts a timer that
 * marks the source busy. Detached calls borrow a free pooled source at this object's position, and
 * looping ones follow this transform. Update moves tracked sources, runs fades, counts down timers
 * and destroys the object when asked.
 */
using UnityEngine;

public class SFX : MonoBehaviour {

	static int clipsIndex;
	static AudioClip[] clips;
	public AudioSource SOURCE;
	bool exclusive;
	public bool EXCLUSIVE{
		get{
			return exclusive;
		}
		set{
			exclusive = value;
		}
	}
	public bool killwhendone;
	float killtimer;
	public void KILLWHENDONE(){
		killwhendone = true;
		// Destroys the object shortly after the remaining playback time has run out.
		killtimer = (SOURCE.clip!=null ? SOURCE.clip.length-SOURCE.time : 0)+0.1f;
	}

	float playtimer = 0;

	public bool PLAYING{
		get{
			// A looping source stays reserved until STOP clears loop.
			return playtimer>0 || SOURCE.loop;
		}
	}
	bool fading;
	float fadetarget;
	Transform trackingtransform;
	public void Track(Transform transform){
		trackingtransform = transform;
	}

	static GameObject detachedcontainer;
	static SFX[] pooledsources;

	public static void CreatePooledSources(){
		if(detachedcontainer==null){
			detachedcontainer = new GameObject("Detached SFX container");
		}
		int n = 256;
		pooledsources = new SFX[n];
		for(int i = 0; i<n; i++){
			GameObject o = new GameObject("sfxxx");
			o.transform.parent = detachedcontainer.transform;
			pooledsources[i] = o.AddComponent<SFX>();
		}
	}

	public static SFX GetPooledSource(Vector2 position){
		if(pooledsources==null||pooledsources.Length<1){
			CreatePooledSources();
		}
		// Takes the first source that is neither playing nor exclusive, moves it to position and
		// routes it to the mid-priority group; null when all are busy.
		for(int i = 0; i<pooledsources.Length; i++){
			if(pooledsources[i]!=null&&pooledsources[i].transform!=null){
				if(!pooledsources[i].PLAYING&&!pooledsources[i].EXCLUSIVE){
					pooledsources[i].transform.position = position;
					pooledsources[i].MidPrio();
					return pooledsources[i];
				}
			}
		}
		print("out of pooled sound sources!!!! :C");
		return null;
	}

	public void HighPrio(){
		if(AudioMainBrain.instance!=null){
			SOURCE.outputAudioMixerGroup = AudioMainBrain.instance.highPrioMixerGroup;
		}
	}
	public void MidPrio(){
		if(AudioMainBrain.instance!=null){
			SOURCE.outputAudioMixerGroup = AudioMainBrain.instance.midPrioMixerGroup;
		}
	}
	public void LowPrio(){
		if(AudioMainBrain.instance!=null){
			SOURCE.outputAudioMixerGroup = AudioMainBrain.instance.lowPrioMixerGroup;
		}
	}
	public void Ambience(){
		if(AudioMainBrain.instance!=null){
			SOURCE.outputAudioMixerGroup = AudioMainBrain.instance.ambienceMixerGroup;
		}
	}

	void Awake () {
		if(clips==null){
			// The loaded array fixes the cache capacity; lookups only see the first clipsIndex
			// slots, which PLAY fills as new names are played.
			clips = Resources.LoadAll<AudioClip>("sfx");
			clipsIndex = 0;
		}
		SOURCE = gameObject.AddComponent<AudioSource>();
		SOURCE.rolloffMode = AudioRolloffMode.Logarithmic;
		SOURCE.maxDistance = 20;
		LowPrio();
	}
	
	void Update () {
		if(trackingtransform!=null){
			transform.position = trackingtransform.position;
			SOURCE.panStereo = CalcPan();
		}
		if(fading){
			// Moves toward the target at rate 1 per second; within 0.01 it snaps and stops fading.
			SOURCE.volume = Mathf.Lerp(SOURCE.volume, fadetarget, 1*Time.deltaTime);
			if(Mathf.Abs(SOURCE.volume-fadetarget)<0.01f){
				SOURCE.volume = fadetarget;
				fading = false;
			}
		}
		if(killwhendone){
			// Checked before decrementing, so destruction happens on the frame after the timer
			// passes zero.
			if(killtimer<0){
				Destroy(gameObject);
			}
			killtimer-=Time.deltaTime;
		}
		if(playtimer>0){
			playtimer-=Time.deltaTime;
		}
	}

	public AudioClip PLAYRANDOM(string name, int n, float pitch=1f, float volume=1){
		string s = "0";
		// Random.Range with ints excludes the upper bound: n=5 picks 1–4, padded to two digits,
		// e.g. "hit"+"03".
		n = Random.Range(1,n);
		if(n>=10){
			s =n+"";
		}else
			s+=n+"";
		return PLAY(name+s, volume, pitch);
	}

	public void PAUSE(){
		SOURCE.Pause();
	}
	public void STOP(){
			SOURCE.Stop();
			SOURCE.loop = false;
	}
	public void RESUME(){
		SOURCE.UnPause();
	}

	public void FADETO(float value){
		fadetarget = value;
		fading = true;
	}

	public AudioClip PLAY(string name, float vol = 1, float pitch = 1, bool looping=false){
		AudioClip clip = null;
		if(clips==null){
			return null;
		}
		for(int i = 0; i<clipsIndex; i++){
			if(name==clips[i].name){
				clip = clips[i];
				break;
			}
		}
		if(clip==null){
			// The first clip that is not cached goes into the next free slot, if any. The slot is kept
			// only when loading succeeds.
			clip = Resources.Load<AudioClip>("sfx/"+name);
			if(clip!=null&&clipsIndex<clips.Length){
				clips[clipsIndex] = clip;
				clipsIndex++;
			}
		}
		if(clip!=null){
			float pan = CalcPan();
			// A screen x of exactly 0 aborts playback.
			if(noPan){
				return null;
			}
			float timescale = Time.timeScale;
			// A time scale of 0 counts as 1 so sounds keep normal pitch while paused; e.g. pitch 1
			// at scale 0.5 gives 0.45–0.55.
			if(timescale<=0){
				timescale = 1;
			}
			SOURCE.pitch = (pitch+Random.Range(-0.1f, 0.1f))*timescale;
			SOURCE.volume = Mathf.Clamp01(vol);
			// Volume is clamped, scaled by the settings' SFX level, then clamped again.
			if(GameSettings.SETTINGS!=null){
				SOURCE.volume *= GameSettings.SETTINGS.SFX;
			}
			SOURCE.volume = Mathf.Clamp01(SOURCE.volume);
			SOURCE.panStereo = pan;
			SOURCE.clip = clip;
			SOURCE.loop = looping;
			SOURCE.Play();
			playtimer = clip.length+0.1f;
			return clip;
		}
		print("Cant find "+name+" cn: "+clips.Length);
		return null;
	}
	bool noPan;
	float CalcPan(){
		noPan = false;
		float screenpos = Screen.width;
		float pointx = Camera.main.WorldToScreenPoint(transform.position).x;
		if(pointx==0){
			noPan = true;
			return 0;
		}
		// Maps screen x from 0..width to -1..1, e.g. 1440 on a 1920 screen gives 0.5; beyond ±1.5
		// the pan is centered.
		screenpos = pointx*2/Screen.width-1;
		float pan = 1.5f;
		if(screenpos>pan||screenpos<-pan){
			return 0;
		}
		return screenpos;
	}

	public void SetPrio(float f){
		// Maps 0–1 onto the AudioSource 0–255 priority range.
		SOURCE.priority = Mathf.RoundToInt(255*f);
	}

	///DETACHED PLAY
	public SFX PLAYDETACHED(string name, float volume=1, float pitch=1, bool looping=false){
		SFX sfx = GetPooledSource(transform.position);
		if(sfx!=null){
			// Returns null when the clip could not be played, leaving the pooled source free.
			if(sfx.PLAY(name, volume, pitch, looping)==null){
				return null;
			}
			if(looping){
				sfx.Track(transform);
			}
			return sfx;
		}
		return null;
	}

	public SFX PLAYRANDOMDETACHED(string name, int n, float volume=1, float pitch=1){
		SFX sfx = GetPooledSource(transform.position);
		if(sfx!=null){
			// Unlike PLAYDETACHED, the source is returned even if the clip was not found.
			sfx.PLAYRANDOM(name, n, pitch, volume);
			return sfx;
		}
		return null;
	}
}
