/*
 * Builds a single flat room 50 wide and 2 high, stepping back 25 cells first, then generates it.
 */
using UnityEngine;

public class ChickenLegsIntro : MonoBehaviour {

	LevelChunks lc;
	DressingSpawner dress;

	void Start () {
		lc = GetComponent<LevelChunks> ();
		int width = 50;
		int height = 2;
		lc.StepBack (width / 2);
		lc.RoomDownImmediate (width, height);
		lc.GenerateLevel (0, 1);
		dress = GetComponent<DressingSpawner> ();
	}
}
