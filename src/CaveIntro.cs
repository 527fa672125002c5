/*
 * Builds a short intro cave of five rooms, each 1 to 4 cells wide and 1 to 3 high. It puts the
 * entry at the first cell and the exit at the last, then revives the player and enables pausing.
 */
using UnityEngine;

public class CaveIntro : MonoBehaviour {

	LevelChunks lc;
	DressingSpawner dress;
	LevelGenHelper gen;

	// Use this for initialization
	void Start () {
		gen = GetComponent<LevelGenHelper> ();
		lc = GetComponent<LevelChunks> ();
		dress = GetComponent<DressingSpawner> ();

		for (int i = 0; i < 5; i++) {
			lc.Room (Random.Range (1, 5), Random.Range (1, 4), false);
		}
		lc.GenerateLevel (0.75f, 1);

		dress.SpawnButthole (lc.FirstCellPosition, 0.075f, 3f);
		dress.SpawnEndDoor (lc.LastCellPosition, "none", 0.075f, 3f);

		GameControls.player.life.ComeBackToLife (1);
		GameControls.god.canpause = true;
	}
}
