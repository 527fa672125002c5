/*
 * Places a UI Text beside a world position, converted to screen pixels, and makes it fully
 * transparent whenever the HUD is off. SetPosition and SetColor drive it from outside, and Update
 * reapplies the stored position every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDBackpackNumbers : MonoBehaviour {

	private Text text;
	private Player player;
	private Vector2 position;
	private RectTransform rect;

	public int ammo;

	// Use this for initialization
	void Start () {
		player = GameControls.player;
		text = GetComponent<Text>();
		rect = GetComponent<RectTransform>();
		position = rect.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		rect.position = position;

		if (!GameSettings.SHOWHUD) {
			// The transparency stays after the HUD returns until SetColor is called again.
			text.color = new Color(0,0,0,0);
		}

	}

	public void SetColor(Color color) {
		// Alpha falls as SceneTransition.OPACITY rises: an opacity of 0.25 gives an alpha of 0.75.
		color.a = 1f-SceneTransition.OPACITY;
		text.color = color;
	}

	public void SetPosition(Vector2 pos) {
		// Shifts the point 32 pixels right, then rounds both coordinates to whole pixels.
		position = (Vector2)(Camera.main.WorldToScreenPoint(pos)+new Vector3(32,0,0));
		position.x = Mathf.RoundToInt(position.x); position.y = Mathf.RoundToInt(position.y);
	}

	public void SetText(string text) {
		this.text.text = text;
	}
}
