/*
 * Draws a floating HUD icon for a Backpack, using its item's sprite color and current animation.
 * For the first second after Show, and for as long as it is hidden, the icon orbits to the left of
 * the pack or of the player carrying it (ClockStyle). After that, if it is visible and carried,
 * LateUpdate pins it near the bottom-left screen corner (CornerStyle). Both styles only write the
 * shared position field, and LateUpdate applies it to the transform. SetBackpack must run before
 * the first Update, otherwise the null pack makes the object destroy itself.
 */
using UnityEngine;

public class HUDBackpackAmmo : MonoBehaviour {
	
	public Backpack pack;
	public int index;
	private SCON scon;
	private Vector2 randdir, position;
	private float lerpmod, lerpmod2, distance, sine, showtime, screenRatio;
	private bool visible, filled, canUseMem;

	/// <summary>
	/// The icon starts at zero scale and grows only once ClockStyle or CornerStyle sets a scale
	/// target; every animation runs on unscaled time so it keeps moving while paused.
	/// </summary>
	private void Awake() {
		AnimationBrain ab = gameObject.AddComponent<AnimationBrain>();
		ab.CreateFlicker();
		scon = ab.scon;
		scon.SetSortingLayers(1000-index, 1);
		scon.flicker.myColor = FlickeringColor.GameColors.FRIEND;
		scon.flicker.exp = 0.7f; scon.flicker.sat = 0.5f;
		
		scon.SetScaleFully(0f, 0f);
		scon.SetDeltaTimeUnscaled(true);
		scon.UpdateWhenPaused(true);
	}
	
	// Update is called once per frame
	void Update () {
		if (pack == null) {
			Destroy(gameObject); 
			return;
		}
		if (GameSettings.SHOWHUD) {
			// Adding 0.01 keeps the divisor nonzero when CAM.RATIO is 0; a ratio of 1 gives a
			// scale of about 1.98.
			screenRatio = 2f / (CAM.RATIO+0.01f);
			Vector2 sp = scon.SpritePosition(0);

			// Eases the sprite offset back to zero at rate 12 per second, pulling in the jitter
			// ReloadShake applied the frame before.
			sp = Vector2.Lerp(sp, Vector2.zero, 12f*Time.unscaledDeltaTime);
			scon.SetSpritePositions(sp, -1);
			
			scon.SetColors(pack.item.scon.GetColor(0), -1);
			
			if (pack == null) {
				Destroy(gameObject); return;
			}
			
			sine += Time.unscaledDeltaTime;
			randdir = Vector2.Lerp(randdir, Vector2.zero, Time.unscaledDeltaTime*20);

			// When showtime crosses zero, lerpmod2 restarts at zero so CornerStyle eases in from a
			// standstill instead of jumping.
			if (showtime > 0f || !visible) {
				ClockStyle();
				showtime -= Time.unscaledDeltaTime;

				if (showtime <= 0f) {
					lerpmod2 = 0f;
				}
			}
			distance = Mathf.Lerp(distance, Mathf.Sin(sine)*0.1f, 12*Time.unscaledDeltaTime);

			if (!visible) {
				scon.SetScaleTarget(0f, 0f, 0.3f);
				// Below 0.1 the scale is forced to exactly zero instead of easing on.
				if (scon.Scale.y < 0.1f) {
					scon.SetScaleFully(0f, 0f);
				}
			}

			if(pack.item.ONPLAYER && pack.item.player.HASGUN) {
				ReloadShake(pack.item.player.gun);
			}
		}
		else {
			scon.SetScaleTarget(0f, 0f, -1f);
		}
	}
	public void CanUseSplash() {
		// Six passes, each spawning one twirl and one sweat particle: twelve in all.
		for (int i=0;i<6;i++) {
			DPrtcls.Spawn(DPrtcls.Type.twirl, transform.position, scon, Vector2.one);
			DPrtcls.Spawn(DPrtcls.Type.sweat, transform.position, scon, Vector2.one);
		}

	}
	public void SetBackpack(Backpack bp) {
		pack = bp;
		scon.LoadSprites("player");
		// Copies the start frame and length of whatever animation the item is playing at the
		// moment of this call.
		scon.AddAnimation("idle", pack.item.scon.ANIM.curanim.startframe, pack.item.scon.ANIM.curanim.length, true);
	}

	private void ReloadShake(Gun gun) {
		if (gun.ISRELOADING) {
			// Offsets every sprite by a random point within 0.25 units; Update pulls it back next
			// frame, which gives a shake.
			scon.SetSpritePositions((Vector2)Random.insideUnitSphere*0.25f, -1);
		}
		if (gun.OUTOFAMMO) {
		}
	}
	private void LateUpdate () {
		if (pack != null && GameSettings.SHOWHUD) {
			if (showtime <= 0f && visible && pack != null && pack.item.ONPLAYER) {
				CornerStyle();
			}


			transform.position = position;
		}
	}
	private void CornerStyle() {
		// The horizontal wobble is a cosine sway of plus or minus 0.1 plus distance, scaled to
		// screen pixels by 32.
		Vector2 wigblepos = new Vector2(Mathf.Cos(sine)*0.1f+distance, 0)*32;

		// f is 4% of screen width: on a 1000 px screen the icon sits near (60, 40) px plus wobble,
		// and each HUDPUSH step moves it another 40 px diagonally.
		float f = Screen.width*0.04f;
		Vector2 pos = Camera.main.ScreenToWorldPoint(new Vector3(f*1.5f + wigblepos.x + f*GameSettings.HUDPUSH, f + wigblepos.y + f*GameSettings.HUDPUSH)) ;
		// lerpmod2 grows with unscaled time, so the follow rate lerpmod2*dt*60 speeds up until,
		// about one second in, the icon snaps onto its target.
		if (lerpmod2 > 1f) {
			position = pos;
		} else {
			position = Vector2.Lerp(position, pos, lerpmod2*Time.unscaledDeltaTime*60);
			lerpmod2 += Time.unscaledDeltaTime;
		}
		
		scon.SetRotationTarget(Vector2.up*64 + wigblepos, 0.2f);
		scon.SetScaleTarget(screenRatio, screenRatio, 0.5f);

		// An unusable backpack shrinks the icon to half size, and if it is also active it grows to
		// double size instead.
		if (!GameControls.BackpackIsUsable()) {
			scon.SetScaleTarget(screenRatio*0.5f, screenRatio*0.5f, 0.5f);
			if (GameControls.BackpackIsActive()) {
				scon.SetScaleTarget(screenRatio*2f, screenRatio*2f, 0.5f);
			}
		}
		canUseMem = pack.CANUSE;
	}
	private void ClockStyle() {
		// Points left of the target, bent by randdir: with scale 1, distance 0 and no randdir the
		// offset is (-3, 0).
		Vector2 d = (Vector2.left+randdir)*(2f+distance)*scon.Scale.x*1.5f;
		Vector2 target = pack.transform.position;
		if (pack.item.ONPLAYER) {
			target = pack.item.player.POSITION;
		}
		position = Vector2.Lerp(position, (Vector2)target + d, lerpmod*Time.unscaledDeltaTime*60);
		
		scon.SetRotationFully(Vector2.up*16 + d);
		scon.SetScaleTarget(1f, 1f, 0.5f);
	}

	public void Setup(int i) {
		index = i;
		StartMoving();
	}

	public void Show() {
		StartMoving();
		// Starts from the pack's own position so the orbit begins at the pack.
		position = pack.transform.position;
		showtime = 1f;
		visible = true;
	}

	public void Hide() {
		visible = false;
		// A random kick of up to 0.5 that Update decays at rate 20 per second.
		randdir = Random.insideUnitCircle*0.5f;
	}

	private void BumpSize() {
		distance = 0.25f;
		float n = screenRatio+0.5f;
		if (GameSettings.SHOWHUD) {
			scon.SetScale(n, n, -1);
		}
		if (pack.item.ONPLAYER) {
			Vector2 d = Vector2.up + Vector2.right;
			DPrtcls.Spawn(3, DPrtcls.Type.flare, 		scon.transform.position, scon, d);
			DPrtcls.Spawn(3, DPrtcls.Type.blood, 		scon.transform.position, scon, d);
			DPrtcls.Spawn(3, DPrtcls.Type.sweat, 	scon.transform.position, scon, d);
		}
	}

	private void StartMoving() {
		// A random phase between -20000 and -10000 keeps icons swaying out of step, and lerpmod
		// between 0.4 and 0.5 varies the follow speed.
		sine = -Random.Range(1f, 2f)*10000;
		lerpmod = Random.Range(0.4f, 0.5f);
		randdir = Random.insideUnitCircle;
	}
}
