/*
 * Shows a text block with the combo line, head health and gun ammo, or "Dead :(" once the player
 * dies. Its color eases toward the player's sprite color and turns white again on each heal. Its
 * position eases back to where it started. Player life events are subscribed in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthText : MonoBehaviour {

	private Text text;
	private Player player;
	private Color color;
	private RectTransform rect;
	private Vector2 startpos;

	// Use this for initialization
	void Start () {
		player = GameControls.player;
		text = GetComponent<Text>();
		rect = GetComponent<RectTransform>();
		startpos = rect.localPosition;
		color = Color.white;
		player.life.OnHurt += OnHurt;
		player.life.OnDeath += OnDeath;
		player.life.OnHeal += OnHeal;
	}
	
	// Update is called once per frame
	void Update () {
		// While the player is dead the text keeps what OnDeath wrote.
		if (!player.life.DEAD) {
			string theString = string.Empty;
			if (StateSaver.COMBO != null) {
				theString = theString + StateSaver.COMBO.TOSTRING + "\n";
			}
			if (player.HASHEAD) {
				theString += player.head.life.HEALTHSTRING;
			} else {
				// With no head the line reads "0 / 0 hp"; with no gun the last line is " ammo"
				// alone.
				theString += "0 / 0 hp";
			}
			theString += "\n";
			if (player.HASGUN) {
				theString += player.gun.AMMO;
			}
			theString += " ammo";
			text.text = theString;
		}
		LerpPosition();
		LerpColor();
	}

	private void LerpPosition() {
		rect.localPosition = Vector2.Lerp(rect.localPosition, startpos, 6*Time.unscaledDeltaTime);
	}

	private void LerpColor() {
		float rate = 3*Time.unscaledDeltaTime;
		// Applies last frame's color before easing, so the shown color runs one frame behind.
		text.color = color;
		Color There = player.scon.GetColor(0);
		// Only RGB move toward the player's color, at rate 3 per second; alpha is left as it is.
		color.r = Mathf.Lerp(color.r, There.r, rate);
		color.g = Mathf.Lerp(color.g, There.g, rate);
		color.b = Mathf.Lerp(color.b, There.b, rate);

	}

	private void OnDeath() {
		if (text != null) {
			text.text = "Dead :(";
		}
	}
	private void OnHurt() {
	}
	private void OnHeal() {
		// A heal flashes the text white, and LerpColor then fades it back to the player's color.
		color = Color.white;
	}
}
