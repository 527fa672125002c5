/*
 * Draws one combo skull in a row at the top right of the screen, driven by the scene's
 * ComboCounter. Its index decides when it fills for the current count, when it closes as TIMEVAL
 * rises, and what color the tier gives it. Each skull has a child line sprite that shows only
 * while the skull is filled, tilted up or down at random. CornerStyle sets position and wobble
 * every frame, and a RanDir shake grows with the combo tier. SetIndex must be called after
 * creation to set the phase and sorting.
 */
using UnityEngine;

public class HUDStreakSkull : MonoBehaviour {

	private ComboCounter combo;
	public int index;
	private SCON scon, line;
	private FlickeringColor flicker;
	private Vector2 randdir, position, linerot;
	private float lerpmod, lerpmod2, sine, showtime, screenRatio;
	private bool visible, filled;

	private int ammoLowValue;

	private RanDir randir;

	private void Awake () {
		AnimationBrain ab = gameObject.AddComponent<AnimationBrain>();
		scon = ab.scon;
		scon.SetupScon("UISprites", -1000, 1, 6, 1, 1f);
		scon.AddAnimation("idle", 6, 6, true);
		scon.AddAnimation("closed", 12, 6, true);
		flicker = ab.CreateFlicker();
		scon.flicker.myColor = FlickeringColor.GameColors.FRIEND;
		scon.flicker.sat = 0.5f;

		GameObject go = new GameObject("line");
		ab = go.AddComponent<AnimationBrain>();
		line = ab.scon;
		line.SetupScon("UISprites", -999, 1, 6, 1, 1f);
		line.AddAnimation("idle", 0, 6, true);
		ab.CreateFlicker();
		line.flicker.myColor = FlickeringColor.GameColors.ENEMY;
		line.flicker.sat = 0.5f;
		go.transform.SetParent(transform, false);

		combo = FindObjectOfType<ComboCounter>();
		transform.SetParent(StateSaver.carryOverParent, false);
		scon.SetDeltaTimeUnscaled(true);
		line.SetDeltaTimeUnscaled(true);
		scon.UpdateWhenPaused(true);
		line.UpdateWhenPaused(true);
		// The skull starts at (1000, 1000) and eases in from there.
		transform.position = position = Vector2.one*1000;
		randir = gameObject.AddComponent<RanDir>();
	}

	public void SetIndex(int index) {
		this.index = index;
		float v = index;
		// A phase offset for each index keeps the skulls wobbling out of step.
		sine = v*0.412414f;
		scon.SetSortingLayers(1000-index, 1);
		line.SetSortingLayers(1001-index, 1);
	}

	private void Update () {

		if (GameSettings.SHOWHUD) {
			UpdateColor();
			CornerStyle();
			// Shake speed rises by 10 per tier and shake size by 0.05 per tier; tier 0 gives no
			// shake.
			randir.SetSpeed(combo.TIER*10);
			transform.position = position + randir.DIR*(float)combo.TIER*0.05f;

			sine += Time.unscaledDeltaTime*(combo.CURRENT > 0 ? 8f : 1f);
			
			// Skulls fill from index 0 upward: a count of 7 gives 7%5 = 2, filling skulls 0 and 1,
			// and any nonzero multiple of 5 fills all of them.
			bool shown = ((combo.CURRENT%5) > index);
			if (combo.CURRENT > 0 && combo.CURRENT%5 == 0) {
				shown = true;
			}

			// True only on the frame a skull turns from empty to shown, since filled still holds
			// last frame's state.
			bool bumpnow = (!filled && shown);

			if (!shown) {
				// A line that is still visible when its skull empties gets a new random up or down
				// tilt for its next showing.
				if (line.Scale.x > 0.2f) {
					int r = Random.Range(0, 2);
					if (r == 0) linerot = Vector2.up;
					if (r == 1) linerot = Vector2.down;
				}
				line.SetScaleFully(0,0);
				scon.SetSpritePositions(Vector2.zero, -1);
			} else {
				if (bumpnow) {
					Vector2 d = Vector2.up + Vector2.left;
					DPrtcls.Spawn(3, DPrtcls.Type.sweat, 	scon.transform.position, line, d);
					DPrtcls.Spawn(3, DPrtcls.Type.blood, 		scon.transform.position, line, d);
					DPrtcls.Spawn(DPrtcls.Type.blobjump, 		scon.transform.position, line, d);
					// The pop factor grows with tier: tier 2 multiplies the scale by 1.5.
					float dick = 1f+combo.TIER*0.25f;
					scon.SetScale(scon.Scale.x*dick, scon.Scale.y*dick, -1);
					line.SetScale(scon.Scale.x*dick, scon.Scale.y*dick, -1);
				}

				line.SetSpritePositions(new Vector2(Mathf.Sin(sine*54.15152f), Mathf.Cos(sine*42.14241f))*0.05f, -1);
				scon.SetSpritePositions(new Vector2(Mathf.Sin(sine*24.15152f), Mathf.Cos(sine*32.14241f))*0.03f, -1);
			}

			filled = shown;

			transform.localScale = Vector2.Lerp(transform.localScale, Vector2.one, 12f*Time.unscaledDeltaTime);

			// Skulls close from the highest index down as TIMEVAL rises: at 0.5 the value 0.323
			// exceeds 0 and 1/6, so skulls 0 and 1 stay open and skull 2 onward close.
			if (0.823f - combo.TIMEVAL > index*(1f/6f)) {
				scon.LoadAnimation("idle", true);
				scon.flicker.SetBackgroundBlend(0.1f, 1);
				line.flicker.SetBackgroundBlend(0.1f, 1);
			} else {
				scon.LoadAnimation("closed", true);
				scon.flicker.SetBackgroundBlend(0.5f, 1);
				line.flicker.SetBackgroundBlend(0.5f, 1);			
			}
		}
		else {
			transform.localScale = Vector2.Lerp(transform.localScale, Vector2.zero, 12f*Time.unscaledDeltaTime);
		}
	}

	private void UpdateColor() {
		// At tier 8, skulls 0 and 1 get random colors and the rest get the collectible color; at
		// tier 1 or below every skull gets the friend color.
		if (combo.TIER-6 > index) {
			flicker.myColor = FlickeringColor.GameColors.RANDOM;
		} else if (combo.TIER-1 > index) {
			flicker.myColor = FlickeringColor.GameColors.COLLECTIBLE;
		} else {
			flicker.myColor = FlickeringColor.GameColors.FRIEND;
		}
	}

	private void CornerStyle() {
		screenRatio = CAM.HEIGHT/16f;
		Vector2 wigblepos = new Vector2(Mathf.Cos(sine*combo.TIER*0.3f)*0.1f, Mathf.Sin(sine*combo.TIER*0.3f))*12f;
		float f = Screen.width*0.04f;
		float margin = index*f;
		// Measured from the right edge: index 0 sits 5f in and each higher index moves f to the
		// right, so index 4 sits f in; f is 4% of screen width.
		Vector2 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width-(f*5 + wigblepos.x - margin) - f*GameSettings.HUDPUSH, Screen.height-f - wigblepos.y - f*GameSettings.HUDPUSH));
		// With no combo the target moves 6 world units up, and lerpmod2 is held at 0.2 so the
		// skull drifts there slowly.
		if (combo.CURRENT == 0) {
			pos.y += 6;
			lerpmod2 = 0.2f;
		}
		if (lerpmod2 > 1f) {
			position = pos;
		} else {
			position = Vector2.Lerp(position, pos, lerpmod2*Time.unscaledDeltaTime*60);
			lerpmod2 += Time.unscaledDeltaTime;
		}
		scon.SetRotationTarget(Vector2.up*64 + wigblepos, 0.2f);
		line.SetRotationTarget(linerot*64 + wigblepos, 0.2f);
		scon.SetScaleTarget(screenRatio, screenRatio, -1f);
		line.SetScaleTarget(screenRatio, screenRatio, -1f);
	}
}
