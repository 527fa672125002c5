/*
 * Plays a looping sprite animation on a UI Image at 16 frames per second and eases the Image's
 * scale toward scaletarget. Frames come from a sprite sheet loaded once into a static array shared
 * by every instance. An animation is a run of frames consecutive sprites starting at animstart.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDAnimation : MonoBehaviour {

	static Sprite[] sprites;
	int curframe;
	public int frames = 6;
	float exposure;

	public int animstart;

	float counter;

	public Vector2 scaletarget;
	public Vector2 scale;
	public Image img;

	// Use this for initialization
	void Awake () {
		if (sprites == null || sprites.Length == 0) {
			// Loaded only once. Later instances reuse the array that is already filled.
			sprites = Resources.LoadAll<Sprite>("sprites/UI/HUD_sheet");
		}
		if (gameObject.GetComponent<Image>() == null) {
			img = gameObject.AddComponent<Image>();
		} else img = gameObject.GetComponent<Image>();
		scaletarget = Vector2.one * 0.5f;
		exposure = 1f / 16f;
		SetAnimationStart(animstart, true);

		img.rectTransform.localScale = scale;
		// Starts fully transparent. Other code must set a visible color.
		img.color = new Color(0f, 0f, 0f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		counter += Time.deltaTime;
		if (counter > exposure) {
			// The frame index wraps from frames - 1 back to 0. animstart + frames must stay within
			// the array.
			curframe = (curframe + 1) % frames;
			img.sprite = sprites[animstart + curframe];
			// Subtracting instead of zeroing keeps the leftover time, so the average rate stays at
			// 16 fps.
			counter -= exposure;
		}

		scale = Vector2.Lerp(scale, scaletarget, 6f * Time.deltaTime);
		img.rectTransform.localScale = scale;
	}

	public void SetAnimationStart (int start, bool alwaysSetSprite = false) {
		// Skips reassigning the sprite unless start changed or the caller forces it, which Awake
		// does.
		if (alwaysSetSprite || animstart != start) {
			animstart = start;
			img.sprite = sprites[animstart];
		}
	}
}
