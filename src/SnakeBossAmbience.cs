/*
 * Keeps one worm boss ambience loop at the ChaserSnake nearest the player, using the snakes found
 * at Start, and sets its volume from that distance. Once every snake is gone, it stops the loop
 * and destroys itself.
 */
using UnityEngine;

public class SnakeBossAmbience : MonoBehaviour {

	SoundEffectsBank sfx;
	ChaserSnake[] snakes;
	SFX amb;

	void Start () {
		sfx = gameObject.AddComponent<SoundEffectsBank> ();
		snakes = FindObjectsOfType<ChaserSnake> ();
	}
	
	void Update () {
		// Restarts the loop when the handle or its source has gone.
		if (amb == null || amb.SOURCE == null) {
			amb = sfx.WormBossAmbience ();
			amb.HighPrio ();
			print ("HELLO");
		} else {
			float closest = 666;
			Vector2 p = GameControls.player.POSITION;
			int pies = 0;
			for (int i = 0; i<snakes.Length; i++) {
				if (snakes [i] != null) {
					pies += 1;
					Vector2 pos = snakes [i].transform.position; 
					float dist = (pos - p).magnitude;
					if (dist < closest) {
						closest = dist;
						amb.SOURCE.transform.position = snakes [i].transform.position;
					}
				}
			}
			if (pies == 0) {
				amb.STOP ();
				Destroy (gameObject);
			}
			if (closest < 10f) {
				// Volume is full at the snake, 0.5 at 5 units and near 0 at 10; beyond 10 it keeps
				// its last value.
				amb.SOURCE.volume = (1f - closest * 0.1f) * GameSettings.SETTINGS.SFX;
			}
		}
	}

}
