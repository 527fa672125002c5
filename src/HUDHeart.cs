/*
 * Draws one heart of a PlayerHead's health HUD, with its index standing for one health point. Each
 * frame it compares the head's health with its index to switch between filled and used, and it
 * pops its size and flicker on each change. For a second after Show, or while hidden, it orbits
 * the head or player on an arc. After that, LateUpdate places it in a row near the bottom-left
 * screen corner. HUDHead creates it and then sets head and index.
 */
using UnityEngine;

public class HUDHeart : MonoBehaviour {

	public PlayerHead head;
	public int index;
	private SCON scon;
	private Vector2 randdir, position;
	private float lerpmod, lerpmod2, distance, sine, showtime, screenRatio;
	private bool visible, filled;

	private void Awake () {
		AnimationBrain ab = gameObject.AddComponent<AnimationBrain>();
		ab.CreateFlicker();
		scon = ab.scon;
		scon.AddAnimation("idle", 150, 6, true);
		scon.SetSortingLayers(1000-index, 1);
		scon.flicker.myColor = FlickeringColor.GameColors.FRIEND;

		scon.SetScaleFully(0f, 0f);
		scon.SetDeltaTimeUnscaled(true);
		scon.UpdateWhenPaused(true);
	}
	
	private void Update () {

		if (GameSettings.SHOWHUD) {
			screenRatio = 2f / (CAM.RATIO+0.01f);
			if (head == null) {
				Destroy(gameObject); return;
			}
			
			sine += Time.unscaledDeltaTime;
			randdir = Vector2.Lerp(randdir, Vector2.zero, Time.unscaledDeltaTime*20);
			
			// Heart i stays filled while health exceeds i: with health 2, hearts 0 and 1 are
			// filled and heart 2 is used.
			if (filled && head.life.health <= index) {
				GetUsed();
			}
			if (!filled && head.life.health > index){
				GetRefilled();
			}

			if (showtime > 0f || !visible) {
				ClockStyle();
				showtime -= Time.unscaledDeltaTime;
				
				if (showtime <= 0f) {
					lerpmod2 = 0f;
				}
			}
			
			distance = Mathf.Lerp(distance, Mathf.Sin(sine)*0.1f, 12*Time.unscaledDeltaTime);
			
			// Shrinking also waits for showtime to fall below zero, so a hidden heart finishes its
			// orbit first.
			if (!visible && showtime < 0f) {
				scon.SetScaleTarget(0f, 0f, 0.3f);
				if (scon.Scale.y < 0.1f) {
					scon.SetScaleFully(0f, 0f);
				}
			}
		}
		else {
			scon.SetScaleTarget(0f, 0f, -1f);
		}
	}

	private void LateUpdate () {
		if (head != null && GameSettings.SHOWHUD) {
			if (showtime <= 0f && visible && head != null && head.item.ONPLAYER) {
				CornerStyle();
			}
			transform.position = position;
		}
	}

	private void CornerStyle() {
		Vector2 wigblepos = new Vector2(Mathf.Cos(sine)*0.1f, distance)*32;
		float f = Screen.width*0.04f;
		// Each heart sits 2% of screen width to the right of the one before, at a height of 2.5f,
		// which puts the row above the ammo icon's row at f.
		Vector2 pos = Camera.main.ScreenToWorldPoint(new Vector3(f*1.5f + wigblepos.x + Screen.width*index*0.02f + f*GameSettings.HUDPUSH, f*2.5f + wigblepos.y + f*GameSettings.HUDPUSH));
		if (lerpmod2 > 1f) {
			position = pos;
		} else {
			position = Vector2.Lerp(position, pos, lerpmod2*Time.unscaledDeltaTime*60);
			lerpmod2 += Time.unscaledDeltaTime;
		}

		scon.SetRotationTarget(Vector2.up*64 + wigblepos, 0.2f);
		scon.SetScaleTarget(screenRatio*0.5f, screenRatio*0.5f, 0.5f);
	}
	private void ClockStyle() {
		// Spreads the hearts over an arc centered straight up, reaching 1-1/MAXHEALTH radians to
		// each side: with MAXHEALTH 4, heart 0 sits at about 2.32 radians and heart 3 at about
		// 0.82.
		float a = -(index+0.5f-head.life.MAXHEALTH*0.5f)*(1f/(head.life.MAXHEALTH*0.5f)) + Mathf.PI*0.5f;
		// Scale.x feeds into the radius, so the arc widens as the heart grows.
		Vector2 d = (new Vector2(Mathf.Cos(a), Mathf.Sin(a))+randdir)*(2f+distance)*scon.Scale.x*2f;
		Vector2 target = head.transform.position;
		if (head.item.ONPLAYER) {
			target = head.item.player.POSITION;
		}
		position = Vector2.Lerp(position, (Vector2)target + d, lerpmod*Time.unscaledDeltaTime*60);
		
		scon.SetRotationFully(d);
		scon.SetScaleTarget(0.5f, 0.5f, 0.5f);
	}

	public void Visible() {
		Show();
	}

	public void Setup(int i) {
		index = i;
		StartMoving();
	}

	public void Show() {
		StartMoving();
		showtime = 1f;
		visible = true;
	}

	public void Hide() {
		visible = false;
		randdir = Random.insideUnitCircle*0.5f;
	}

	public void GetUsed() {
		filled = false;
		BumpSize();
	}
	public void GetRefilled() {
		filled = true;
		// Staggers refills by index: with MAXHEALTH 4 the pops come 0, 0.075, 0.15 and 0.225
		// seconds later, all within 0.3 s; Invoke follows scaled time.
		Invoke("BumpSize", index*(0.3f/head.life.MAXHEALTH));
	}

	private void BumpSize() {
		// Pushes the heart outward; Update then lerps distance back toward the small sine wobble.
		distance += 0.64f;
		scon.SetScale(1.5f, 1.5f, -1);
		// Filled hearts get a bright flicker and, when carried, a burst of flare, blood and sweat
		// particles; used hearts go dim.
		if (filled) {
			scon.flicker.exp = 1f;
			scon.flicker.sat = 0.4f;
			if (head.item.ONPLAYER) {
				Vector2 d = Vector2.up + Vector2.right;
				DPrtcls.Spawn(3, DPrtcls.Type.flare, 		scon.transform.position, scon, d);
				DPrtcls.Spawn(3, DPrtcls.Type.blood, 		scon.transform.position, scon, d);
				DPrtcls.Spawn(3, DPrtcls.Type.sweat, 	scon.transform.position, scon, d);
			}
		} else {
			scon.flicker.exp = 0.2f;
			scon.flicker.sat = 0.2f;
		}
	}
	
	private void StartMoving() {
		sine = -Random.Range(1f, 2f)*10000;
		lerpmod = Random.Range(0.4f, 0.5f);
		randdir = Random.insideUnitCircle;
	}
}
