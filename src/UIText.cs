/*
 * Draws the player's health as a translucent IMGUI label on every OnGUI call, sized from screen
 * height.
 */
using UnityEngine;

public class UIText : MonoBehaviour {

	public Font font;
	public float top;
	public float left;
	public TextAnchor allignment;

	void OnGUI () {
		int w = Screen.width, h = Screen.height;
		GUIStyle style = new GUIStyle(); 
		style.font=font;
		// Integer math: a 1080-pixel screen gives 2160/50 = 43, and the label then drops two font
		// heights, 86 pixels, below top.
		style.fontSize = h*2 / 50 ;
		
		style.normal.textColor = new Color (1,1,1,0.7f);
		style.alignment=allignment;
		Rect rect = new Rect(left, top, w , h*2/100 );

		rect.y+=style.fontSize*2;
		string text="health: "+GameControls.player.life.HEALTHSTRING;
		GUI.Label( rect, text, style );

	}


}
