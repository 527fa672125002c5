/*
 * A HUD text line that mirrors the InputPrompt hint in localized words. Update watches
 * InputPrompt.SHOWING, picks the matching phrase when it changes, fades the text in after a delay,
 * and places, shakes and colors it each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputPromptText : MonoBehaviour {

	Text t;
	RectTransform r;
	Vector2 startpos;
	RanDir randir;
	Color c;
	bool showing;

	float wob;

	float alpha;
	float alphatarget;
	float showtimer;

	public float scale = 1;

	void Awake () {
		r = GetComponent<RectTransform>();
		t = GetComponent<Text>();
		c = t.color;
	}

	void Start () {
		startpos = r.anchoredPosition;
		randir = gameObject.AddComponent<RanDir>();
		randir.unscaledByTime = true;
		randir.SetSpeed(15f);
		t.text = string.Empty;
	}

	void Update () {

		//fade in and out
		if (showing) {
			// While shown, the text fades toward 0 for the first 0.75 seconds, then creeps up
			// slowly at rate 0.2.
			alpha = Mathf.Lerp(alpha, showtimer > 0.75f? alphatarget : 0, 0.2f * Time.unscaledDeltaTime);
			showtimer += Time.unscaledDeltaTime;
		} else {
			alpha = Mathf.Lerp(alpha, alphatarget, 12f * Time.unscaledDeltaTime);
			showtimer = 0;
		}

		string s = string.Empty;
		//changing prompts
		if (showing != InputPrompt.SHOWING) {
			if (InputPrompt.JUMPSHOWING) {s = Language.Get("press jump");}
			if (InputPrompt.SHOOTSHOWING) {s = Language.Get("press shoot");}
			if (InputPrompt.RELOADSHOWING) {s = Language.Get("press use");}
			// If SHOWING is true but no known button is set, s stays empty and showing stays
			// false, so this check repeats every frame.
			showing = s != string.Empty;
			if (showing) {
				t.text = s;
				alphatarget = 1;
			} else {
				wob *= 0.5f;
				alpha *= 0.5f;
			}
		}

		//just hiding
		if (!showing) {
			alphatarget = 0;
		}

		//counting wob
		if (wob > 0.05f) {
			wob -= (1.1f - wob) * 6f * Time.unscaledDeltaTime;
		} else {wob = 0.05f;}

		//pos
		float h = Screen.width * 0.02f;
		// E.g. a screen 1920 pixels wide with HUDPUSH 0 gives h = 38.4 and an offset of (-38.4,
		// 38.4).
		Vector2 hudpos = new Vector2(-h - 2 * h * GameSettings.HUDPUSH, h + 2 * h * GameSettings.HUDPUSH);

		//dont draw with score menu out, as its drawn again on top
		if (ScoreMenu.ScoreShowing) {hudpos.y = 1000;}

		r.anchoredPosition = hudpos + randir.DIR * wob * 16f;
		r.localRotation = Quaternion.Euler(0, 0, wob * randir.DIR.x * 20);

		//colors
		UpdateColor();
	}

	void UpdateColor () {
		// v falls from 0.9 to 0.1 as background intensity goes from 0 to 1.
		float v = 0.9f - COLBOT.ColorIntensity(Camera.main.backgroundColor) * 0.8f;
		Color fadefrom = COLBOT.GENCOLOR(0, 0, v);
		Color fadeto = Camera.main.backgroundColor;
		Color newcol = COLBOT.BlendColors(fadefrom, fadeto, 0.5f - wob * 0.3f);
		newcol.a = alpha;
		t.color = newcol;
	}
}
