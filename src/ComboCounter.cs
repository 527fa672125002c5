/*
 * Counts kills that come within five seconds of each other. AddKill restarts the cooldown and
 * increments the count. Update advances the cooldown unless the game is paused or in a cinematic,
 * and when it runs out it ends the combo and records the highscore. Every fifth kill drops a rune
 * glyph with particles while the rune count is below its maximum; other kills spawn skull effects
 * matching the enemy type.
 */
using UnityEngine;

public class ComboCounter : MonoBehaviour {
	
	Cooldown		cooldown;
	int				counter;
	int				highscore;
	/// <summary>
	/// The last number is (1 − cooldown.VAL) shown as a rounded percentage.
	/// </summary>
	public string	TOSTRING { get { return "COMBO: "+counter+" ( "+highscore+" ) , "+Mathf.Round((1f-cooldown.VAL)*100f); } }
	/// <summary>
	/// Tier is ceil(counter/5): counts 1–5 give 1, 6 gives 2, and 0 gives 0.
	/// </summary>
	public int		TIER { get { return Mathf.CeilToInt(counter/5f); } }
	public int		CURRENT { get { return counter; } }
	public bool		ISACTIVE { get { return counter > 0; } }
	public float	TIMEVAL { get { return cooldown.VAL; } }
	
	// MAKE AN EMPTY COUNTER
	void Awake () {
		
		cooldown = new Cooldown(5f,false);
		// Stays stopped until AddKill resets it.
		cooldown.Stop();
		
	}
	
	void Update () {
		
		if (!(GameControls.PAUSED || GameControls.CINEMATIC || cooldown.DONE)) {
			
			cooldown.Count();
			if(cooldown.DONE) EndCombo();
			
		}
		
		if (GameControls.DEBUGGING && Input.GetKeyDown("f")) Drop(Camera.main.ScreenToWorldPoint(Input.mousePosition));
	}
	
	public void AddKill (GameObject caller, int points) {
		
		cooldown.Reset(5f);
		counter ++;
		// Past tier 10 (counter 51 and up), every kill plays the tier sound and randomizes the
		// color scheme.
		if (TIER > 10) {
			GameControls.player.sfx.NextComboTier(TIER);
			ColorSchemeManager.RandomTheme();
		}
		
		if (counter == 5) SteamHandler.SetAchievement("combo5");
		if (counter == 15) SteamHandler.SetAchievement("combo15");
		if (counter == 30) SteamHandler.SetAchievement("combo30");
		
		if (caller == null) return;
		
		SCON scon = caller.GetComponentInChildren<SCON>();
		
		// Runes drop only on multiples of five.
		if (counter % 5 == 0 && StateSaver.inst.runecount < StateSaver.RUNEMAX) {
			
			Drop(caller.transform.position);
		}
		else {
			EnemyBrain ebrain = GameControls.EnemyIn(caller);
			// Skull effects only appear once the player has at least one rune and the kill is
			// worth points.
			if (ebrain != null && StateSaver.RUNECOUNT > 0 && points > 0) {
				
				if (ebrain.skulltype == EnemyBrain.SkullType.normal) DPrtcls.Spawn(DPrtcls.Type.deathskull, ebrain.POSITION, ebrain.scon);
				if (ebrain.skulltype == EnemyBrain.SkullType.robot) DPrtcls.Spawn(DPrtcls.Type.robotskull, ebrain.POSITION, ebrain.scon);
				if (ebrain.skulltype == EnemyBrain.SkullType.big) {
					DPrtcls.Spawn(5, DPrtcls.Type.bigblood, ebrain.transform.position, ebrain.scon);
					ParticleBank.SPAWN.BigSkull(scon,0.75f);
				}
			}
		}
		
		DPrtcls.Spawn (DPrtcls.Type.bigexplosion, caller.transform.position, scon);
		DPrtcls.Spawn (3, DPrtcls.Type.smallexplosion, caller.transform.position, scon);
	}
	
	void Drop(Vector2 pos) {
		
		SCON scon = null;
		Glyph rune = DressingSpawner.PLEASE.Spawn(DressingSpawner.PLEASE.rune,pos,true).GetComponent<Glyph>();
		rune.showLevelIndex = true;
		rune.playedSound = false;
		scon = rune.SCON;
		
		if (scon != null) {
			DPrtcls.Spawn(3, DPrtcls.Type.flare, scon.transform.position, scon, Vector2.down);
			for (int p = 0; p < 3; p ++) ParticleBank.SPAWN.Smoke(scon,Random.insideUnitCircle*10f);
			DPrtcls.Spawn(DPrtcls.Type.glyphskull, scon.transform.position, scon);
			float nSwirlies = 3f;
			float rndDensity = Random.Range(0f,Mathf.PI*2f);
			for (int i = 0; i < nSwirlies; i ++) {
				DPrtcls.Spawn(DPrtcls.Type.magicswirl, pos, scon, new Vector2(Mathf.Cos(rndDensity),Mathf.Sin(rndDensity)) );
				// 2.0945 is about 2π/3, so the three swirls spread 120° apart from a random
				// starting angle.
				rndDensity += 2.0945f;
			}
		}
	}
	
	public void ResetTimer() {
		// Uses 3 seconds, shorter than the 5 seconds AddKill uses.
		cooldown.Reset(3f);
	}
	
	public void EndCombo() {
		// The highscore persists across combos; only TotalReset clears it.
		if (counter < 1) return;
		if (highscore < counter) highscore = counter;
		counter = 0;
	}
	public void TotalReset() {
		counter = highscore = 0;
		if (cooldown == null) cooldown = new Cooldown(3f,false);
		cooldown.Stop ();
	}
	
}
