/*
 * Makes a UI Text flicker in real time: every 0.1–0.3 seconds of unscaled time it picks a new
 * color. The new color is the scheme hue for myColor with a small random shift, built with the
 * fields sat and exp, then blended toward the main camera's background color.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlickeringMenuText : MonoBehaviour {

	/// <summary>
	/// Cached in Start. Update assumes it exists, so the object needs a Text component.
	/// </summary>
	Text text;

	/// <summary>
	/// Seconds left until the next color change. It starts at 0, so the first frame only counts
	/// down and the color changes on the second frame.
	/// </summary>
	float timer;

	public FlickeringColor.GameColors myColor = FlickeringColor.GameColors.FRIEND;
	public float sat = .7f;
	public float exp = 1f;

	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		if (timer < 0f) {
			text.color = GenColor();
			timer = Random.Range(.1f, .3f);
		} else timer -= Time.unscaledDeltaTime;
	}

	Color GenColor () {
		// A shift of ±0.05 on the hue, so each pick is a little different from the base color.
		float randmod = Random.Range(-.05f, .05f);
		float hue = ColorSchemeManager.HUE(myColor);
		Color col = COLBOT.GENCOLOR(hue + randmod, sat, exp, 1f);
		// Blends 0.3 toward the background, so the text never shows the full color.
		return COLBOT.BlendColorsBalanced(col, Camera.main.backgroundColor, .3f);
	}
}
