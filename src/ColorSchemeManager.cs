/*
 * Keeps a table of hue values from 0 to 1 that other code reads through static accessors. The
 * first instance owns a ten-slot table and fills it with default hues. RandomTheme randomizes
 * every slot and sets a new camera background color. While debugging, the u and i keys switch
 * between the two themes.
 */
using UnityEngine;

public class ColorSchemeManager : MonoBehaviour {
	
	public static ColorSchemeManager inst;
	[Range(0,1)]
	public float[] colors;
	
	void Awake() {
		if (inst == null) {
			inst = this;
			// Ten slots, but DefaultTheme fills only 0–6, so slots 7–9 stay 0 until RandomTheme
			// runs.
			colors = new float[10];
			DefaultTheme();
		}
	}
	
	void Update() {
		if (GameControls.DEBUGGING) {
			if (Input.GetKeyDown("u")) DefaultTheme();
			if (Input.GetKeyDown("i")) RandomTheme();
		}
	}
	
	public static void RandomTheme() {
		// The colors stay unchanged while the player wears the shit head type.
		if (GameControls.player != null && GameControls.player.HASHEAD && GameControls.player.head.mType == PlayerHead.HeadType.shit) return;
		
		for (int i = 0; i < inst.colors.Length; i ++) {
			inst.colors[i] = Random.Range(0f,1f);
		}
		
		// Backgrounds are normally dark; level indices 300–399 get a near-gray, bright background
		// instead.
		float brightness = Random.Range(0.05f,0.1f);
		float saturation = Random.Range(0.3f,0.7f);
		if (StateSaver.LEVELINDEX >= 300 && StateSaver.LEVELINDEX < 400) {
			saturation = 0.05f;
			brightness = 0.9f;
		}
		
		// The background hue comes from a random slot among all ten.
		Color bgColor = COLBOT.GENCOLOR(inst.colors[Random.Range(0,inst.colors.Length)], saturation, brightness, 1f);
		
		GameControls.god.SetCamColor(bgColor);
	}
	
	public static float FRIEND { get { if (inst.colors.Length == 0) return 0; return inst.colors[0]; } }
	
	public static float ENEMY { get { if (inst.colors.Length == 0) return 0; return inst.colors[1]; } }
	
	public static float COLLECTIBLE { get { if (inst.colors.Length == 0) return 0; return inst.colors[2]; } }
	
	public static float BULLET { get { if (inst.colors.Length == 0) return 0; return inst.colors[3]; } }
	
	public static float ENEMYBULLET { get { if (inst.colors.Length == 0) return 0; return inst.colors[4]; } }
	
	public static float HUE(FlickeringColor.GameColors c) {
		if (inst == null) return 0;
		// Because i starts at 0, any unlisted color falls back to slot 0, the FRIEND hue.
		int i = 0;
		if (c == FlickeringColor.GameColors.FRIEND) i = 0;
		if (c == FlickeringColor.GameColors.ENEMY) i = 1;
		if (c == FlickeringColor.GameColors.COLLECTIBLE) i = 2;
		if (c == FlickeringColor.GameColors.BULLET) i = 3;
		if (c == FlickeringColor.GameColors.ENEMYBULLET) i = 4;
		if (c == FlickeringColor.GameColors.poop) i = 5;
		if (c == FlickeringColor.GameColors.BLACK) i = 6;
		return HUE(i);
	}
	public static float HUE(int i) {
		if (inst == null) return 0;
		// The index isn't range-checked against the table.
		return inst.colors[i];
	}
	
	public static void DefaultColorScheme() { inst.DefaultTheme(); }
	
	void DefaultTheme() {
		colors[0] = 0.5f;
		colors[1] = 0f;
		colors[2] = 0.65f;
		colors[3] = 0.15f;
		colors[4] = 0.9528291f;
		colors[5] = 0.075f;
		colors[6] = 0.575f;
	}
}
