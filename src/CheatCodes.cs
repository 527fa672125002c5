/*
 * Applies a named cheat effect to the current player and then announces it in a speech bubble.
 * Branches whose precondition fails (no LevelChunks, no head, no gun) return before the
 * announcement.
 */
using UnityEngine;

public class CheatCodes : MonoBehaviour {
	
	string up = "^";
	string down = "v";
	string left = "<";
	string right = ">";
	string shoot = "B";
	string jump = "A";
	
	void Start() {
		ConstructCodes();
	}
	
	void ConstructCodes() {
	}
	
	/// <summary>
	/// Looked up lazily on the first level skip and then cached.
	/// </summary>
	LevelChunks lc;
	
	public void ActivateCode(string code) {
		
		Player guy = GameControls.player;
		
		if (code == "UNKILLABLE") {
			guy.life.invincible = true;
			guy.scon.FLICKER.myColor = FlickeringColor.GameColors.RANDOM;
		}
		
		if (code == "FLOATY") guy.plat.weight = 1.5f;
		
		if (code == "SKIP LEVEL") {
			if (lc == null) lc = FindObjectOfType<LevelChunks>();
			if (lc != null) guy.POSITION = lc.LastCellPosition;
			else return;
		}
		
		if (code == "PAJJAMA MODE") {
			if (guy.HASHEAD) {
				GameSettings.SETTINGS.screenshake = false;
				CheatBrain.PajjamaMode();
			}
			else return;
		}
		
		if (code == "MINIMINIMINIMINI") {
			// If the player is currently enlarged, this restores normal size and changes the
			// announced text; otherwise it shrinks the player, even one who is already small.
			if (guy.scon.scalebase.y > 1f) {
				guy.scon.scalebase = new Vector2(1f,1f);
				code = "BACK TO NORMAL!";
			}
			else guy.scon.scalebase = new Vector2(0.7f,0.55f);
		}
		
		if (code == "BIGBIGBIGBIG") {
			if (guy.scon.scalebase.y < 1f) {
				guy.scon.scalebase = new Vector2(1f,1f);
				code = "BACK TO NORMAL!";
			}
			else guy.scon.scalebase = new Vector2(1.3f,1.45f);
		}
		
		if (code == "@INFINITE_AMMO") {
			if (guy.HASGUN) guy.gun.InfiniteAmmo();
			else return;
		}
		
		// The code may have been rewritten to "BACK TO NORMAL!" above.
		SpeakingBrain.Say("CHEAT CODE ACTIVATED:\n"+code, GameControls.player.scon);
	}
}
