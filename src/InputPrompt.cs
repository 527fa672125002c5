/*
 * Shows a button hint beside the player as a flickering speech bubble. A caller keeps the hint up
 * by calling Show, and LateUpdate turns each call into a 0.1-second timer. A, B or X choose the
 * button, and the static SHOWING flags stay true while the timer runs. Update grows or shrinks the
 * two bubble sprites from those flags and keeps them on the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputPrompt : MonoBehaviour {

	/// <summary>
	/// Set in Awake; every static property reads it, so they need an instance to exist.
	/// </summary>
	static InputPrompt inst;
	SCON scon;
	bool showing;
	bool forceshow;
	Vector2 offset;

	float showingTimer;

	SCON bub;
	SCON bubsub;

	Player p;
	RanDir randir;
	int lookdir;

    public static bool SHOWING {
        get {
            return inst.forceshow || (inst.showingTimer > 0 && !GameControls.CINEMATIC && PlayerControls.allowInput);
        }
    }
    public static bool RELOADSHOWING {
        get {
            return SHOWING && inst.scon.ANIMNAME == "B";
        }
    }
    public static bool SHOOTSHOWING {
        get {
            return SHOWING && inst.scon.ANIMNAME == "X";
        }
    }
    public static bool JUMPSHOWING {
        get {
            return SHOWING && inst.scon.ANIMNAME == "A";
        }
    }

	void Awake () {
		inst = this;
	}

	void Start () {
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("X", 126, 6, true);
		scon.AddAnimation("B", 132, 6, true);
		scon.AddAnimation("A", 24, 6, true);
		scon.SetScaleFully(0, 0);

		//comic book bubble
		GameObject bugles = new GameObject("inputSpeechBubble");
		AnimationBrain bugle = bugles.AddComponent<AnimationBrain>();
		bub = bugle.scon;
		bub.SetupScon("bigsprites2", -100 - 2, 1, 16, 1, 1f);
		bub.AddAnimation("idle", 50, 6, true);
		FlickeringColor bugleflicker = bugle.CreateFlicker();
		bugleflicker.myColor = FlickeringColor.GameColors.FRIEND;
		bugleflicker.sat = 0.35f;
		bugleflicker.SetBackgroundBlend(0.3f);
		//comic book bubble shading
		GameObject bubsubs = new GameObject("bubsub");
		bubsubs.transform.SetParent(bugles.transform, false);
		bugle = bubsubs.AddComponent<AnimationBrain>();
		bubsub = bugle.scon;
		bubsub.SetupScon("sprites", -100 - 1, 1, 16, 1, 1f);
		bubsub.AddAnimation("idle", 98, 6, true);
		bugleflicker = bugle.CreateFlicker();
		bugleflicker.myColor = FlickeringColor.GameColors.FRIEND;
		bugleflicker.SetBackgroundBlend(0.8f);
		bugleflicker.sat = 0.35f;
		//bubble stuff
		randir = bugles.AddComponent<RanDir>();
		randir.SetSpeed(3f);

		p = GameControls.player;

		bub.SetScaleFully(0, 0);
		bubsub.SetScaleFully(0, 0);
		// Unscaled time keeps the bubbles animating while timeScale is zero.
		bub.SetDeltaTimeUnscaled(true);
		bubsub.SetDeltaTimeUnscaled(true);
	}

	void Update () {
		if (p != null) {//show next to player
			// The button sprite itself is held at zero scale every frame, so only the speech
			// bubble is seen.
			scon.SetScaleFully(0, 0);

			if (forceshow || (SHOWING && !GameControls.player.WRECKED && !GameControls.CINEMATIC)) {//bubble stuffs
				float bubscale = 0.5f;
				// A negative lookdir mirrors the bubble horizontally, and the shading only grows
				// once the bubble passes 90% of its 0.5 target.
				bub.SetScaleTarget(bubscale * lookdir, bubscale, 0.12f);
				if (bub.Scale.y > bubscale * 0.9f)
					{bubsub.SetScaleTarget(bubscale, bubscale, 0.08f);}
				bub.SetRotationTarget(Vector2.up + randir.Dir(0.15f, 0.05f), 0.2f);
				bubsub.SetRotationTarget(Vector2.up + randir.Dir(0.15f, 0.05f), 0.2f);
				//return to foreground
				bub.SetSortingLayers(-99);
				bubsub.SetSortingLayers(-98);
			} else {
				bub.SetScaleTarget(0f, 0f, 0.2f);
				bubsub.SetScaleTarget(0f, 0f, 0.2f);
				//send to background
				bub.SetSortingLayers(-100 - 2);
				bubsub.SetSortingLayers(-100 - 1);
				// The facing direction is only taken once the bubble is nearly gone, so it never
				// flips while visible.
				if (bub.Scale.y < 0.02f)
					{lookdir = p.plat.LOOKDIR;}
			}
			// E.g. lookdir 1, bubble scale 0.5 and no jitter give (-1, 1.1) × 0.9 = (-0.9, 0.99):
			// above the player on the side opposite lookdir, sliding outward as the bubble grows.
			Vector2 bubpos = ((new Vector2(-lookdir, 1) + randir.DIR * 0.05f + Vector2.up*0.1f) * bub.Scale.y * 1.8f);
			bub.SetSpritePositions(bubpos - Vector2.up * 0.1f);
			bub.transform.position = p.POSITION;
			bubsub.SetSpritePositions(bubpos);
			bubsub.transform.position = p.POSITION;
		}
		// Forcing lasts for one Update only, so a forced Show must be repeated each frame.
		forceshow = false;
	}

	void LateUpdate () {
		if (p != null) {//show next to player
			if (showing) {
				// Each Show refreshes the timer here, so SHOWING stays true until about 0.1
				// seconds after the last Show.
				showingTimer = 0.1f;
				showing = false;
				offset = Vector2.Lerp(offset, Vector2.up * 2f, 12f * Time.deltaTime);
			} else {
				scon.SetScaleTarget(0, 0, 0.2f);
				offset = Vector2.Lerp(offset, Vector2.zero, 12f * Time.deltaTime);
			}

			scon.SetSpritePositions(offset);

			//timers
			if (showingTimer > -1)
				{showingTimer -= Time.deltaTime;}
		}
	}

	public void Hide () {
		showing = false;
		showingTimer = -1;
		forceshow = false;
	}
	public void Show (Vector2 pos, bool force = false) {
		transform.position = pos;
		showing = true;
		showingTimer = 0.1f;
		forceshow = force;
	}

	//BUTTONS
	public void B () {
		scon.LoadAnimation("B");
		// Each button tints the sprite with its own color blended halfway toward the camera
		// background.
		scon.SetColors(COLBOT.BlendColorsBalanced(new Color(1f, 0.2f, 0.2f), Camera.main.backgroundColor, 0.5f));
	}
	public void A () {
		scon.LoadAnimation("A");
		scon.SetColors(COLBOT.BlendColorsBalanced(new Color(0.2f, 1f, 0.2f), Camera.main.backgroundColor, 0.5f));
	}
	public void X () {
		scon.LoadAnimation("X");
		scon.SetColors(COLBOT.BlendColorsBalanced(new Color(0.2f, 0.2f, 1f), Camera.main.backgroundColor, 0.5f));
	}
}
