/*
 * Drives the main camera from static state: callers set or ease its position, zoom and shake
 * through static methods, and each frame Update eases the width, adds a shake offset and places
 * the camera. Every static member reads the single instance stored in Awake, so that Awake must
 * have run before any static member is used. WIDTH and HEIGHT are half-extents, which ONSCREEN and
 * DIRECTIONTOSCREEN use for visibility and off-screen direction tests.
 */
using UnityEngine;

public class CAM : MonoBehaviour {
public bool activated = true;
	public static Vector2 position;
	public static CAM inst;
	private static float shaketimer;
	private static float shakedelay = 0.05f;
	private static float shakedelaytimer;
	private static Vector2 shakepos;
	private static Vector2 shakepostarget;
	public static Vector2 camrot;
	public static Vector2 wantedpos;
	public static float lerpz = 0.15f;
	public float currentWidth;
	public float ratio;
	public float targetWidth;
	private float ratioVelocity=1;
	/// <summary>
	/// Derived from width and aspect ratio; e.g. width 15 at 16:9 gives about 8.44.
	/// </summary>
	public static float HEIGHT{
		get{
			return inst.currentWidth/inst.ratio;
		}
	}

	public static float WIDTH{
		get{
			return inst.currentWidth;
		}
		set{
			inst.targetWidth = value;
		}
	}

	public static float RATIO{
		get{
			return inst.ratio;
		}
	}

	private Vector2 movementvelocity = Vector2.one;

	/// <summary>
	/// Moves the audio listener onto its own new object carrying an AudioListenerMover, and removes
	/// the one on the camera.
	/// </summary>
	void Awake(){
		inst = this;
		targetWidth = 15;
		currentWidth = 15;
		if(activated){
			HandleScreenRatio(false);
		}
		GameObject listenerthingie = new GameObject("listener");
		listenerthingie.AddComponent<AudioListenerMover>();
		listenerthingie.AddComponent<AudioListener>();
		Destroy(GetComponent<AudioListener>());
	}

	void Start () {
	
	}
	

	void Update () {
		HandleScreenRatio();
		HandleShake();
		// z is -10 so the camera sits in front of the 2D scene.
		Vector3 v3 = position+shakepos*0.5f;
		v3.z = -10;
		if(activated){
			Camera.main.transform.position = v3;
		}
		// camrot grows with how far the eased position lags the last LERP target, times ten, and
		// is smoothed at a frame-rate-normalized rate (0.15 per frame at 60 fps).
		Vector3 camrot3d = (Vector3)(position - wantedpos)*10;
		camrot = Vector2.Lerp(camrot, camrot3d, lerpz*60*Time.deltaTime);
	}

	void HandleScreenRatio(bool setWidth=true){
		Camera cam = Camera.main;
		float smoothTime = 0.2f;
		currentWidth = Mathf.SmoothDamp(currentWidth, targetWidth, ref ratioVelocity, smoothTime);
		ratio = (float)Screen.width/(float)Screen.height;
		// E.g. width 15 at 16:9 (ratio 1.78) gives size 15/1.89 ≈ 7.94; widths below 5 are treated
		// as 5.
		Camera.main.orthographicSize = Mathf.Max(currentWidth, 5)/(0.5f*ratio+1);
	}

	void HandleShake(){
		// Timers use unscaled time so shaking continues while the game is slowed or paused;
		// shakedelaytimer rises four times as fast, so a new random direction is picked about
		// every 0.0125 s.
		if(shaketimer>0){
			shaketimer-=Time.unscaledDeltaTime;
			if(shakedelaytimer<shakedelay){
				shakedelaytimer+=Time.unscaledDeltaTime*4;
			}else{
				shakedelaytimer-=shakedelay;
				shakepostarget = Random.insideUnitCircle.normalized;
			}
		}else{
			shaketimer = 0;
		}
		// With no active shake the factor is 0.25, so shakepos eases toward a quarter of the last
		// target rather than to zero.
		shakepos = Vector2.Lerp(shakepos, shakepostarget*Mathf.Max(shaketimer, 0.25f), lerpz*60*Time.unscaledDeltaTime);
	}

	public static void SET(Vector2 pos){
		position = pos;
	}

	/// <summary>
	/// SmoothDamp keeps its velocity on the instance, so this is meant to be called once per frame
	/// toward the same target.
	/// </summary>
	public static void LERP(Vector2 pos, float spd=0.1f){
		position = Vector2.SmoothDamp(position, pos, ref inst.movementvelocity, spd);
		wantedpos = pos;
	}

	public static void SETZOOM(float val=48, bool instant=false){
		if(instant){
			inst.currentWidth = val;
		}
		inst.targetWidth = val;
	}

	/// <summary>
	/// Only extends a running shake: SHAKE(0.3) with 0.5 s left does nothing.
	/// </summary>
	public static void SHAKE(float time){
		if(GameSettings.SETTINGS.screenshake==false){
			return;
		}
		if(time>shaketimer){
			shaketimer = time;
		}
	}

	public static void PUSH(float x, float y=0){
		PUSH(new Vector2(x,y));
	}

	public static void PUSH(Vector2 direction){
		// Sets offset and target together, so the kick shows at once and then eases through
		// HandleShake.
		shakepostarget = shakepos = direction*0.25f;
	}

	public static Vector2 DIRECTIONTOSCREEN(Vector2 pos, Vector2 bounds){
		return DIRECTIONTOSCREEN(pos, bounds.x, bounds.y);
	}

	public static Vector2 DIRECTIONTOSCREEN(Vector2 pos, float width=0, float height=0){
		// Gives -1, 0 or 1 per axis: x is 1 when the point lies beyond the width to the camera's
		// left, y is 1 when it lies beyond HEIGHT below the camera; e.g. camera at 0, width 15,
		// point x -20 gives dir.x 20 and xDir 1.
		Vector2 dir = position - pos;
		float xDir = 0; float yDir = 0;
		if(dir.x>inst.currentWidth+width){//to left of screen
			xDir = 1;
		}

		if(dir.x< -inst.currentWidth-width){//to right of screen
			xDir = -1;
		}

		if(dir.y>HEIGHT+height){                 //above screen
			yDir = 1;
		}
		if(dir.y< -HEIGHT-height){                 //below screen
			yDir = -1;
		}

		return new Vector2(xDir, yDir);
	}

	public static bool ONSCREEN(Vector2 pos, Vector2 bounds){
		return ONSCREEN(pos, bounds.x, bounds.y);
	}

	public static bool ONSCREEN(Vector2 pos, float width=0, float height=0){
		// Halving the size makes a box count as visible while any part overlaps; e.g. width 15, a
		// point 16 to the right with width 4 gives 16-2 = 14, which is within 15.
		width*=0.5f; height*=0.5f;
		float horidif = Mathf.Abs(pos.x-position.x) - width;
		if(horidif > inst.currentWidth){
			return false;
		}
		float vertidif = Mathf.Abs(pos.y-position.y) - height;
		if(vertidif > HEIGHT){
			return false;
		}
		return true;
	}
}
