/*
 * Builds three rooms from UpRoom, seeds each with enemies tracked in its own list, and gives a
 * one-time reward per cleared room. Ugh spawns and registers each enemy. Update prunes null or
 * dead entries, and when a room's list is empty it spawns a random gun or head there once.
 */
using UnityEngine;
using System.Collections.Generic;

public class CaveSecret : MonoBehaviour {

	LevelChunks lc;
	DressingSpawner dress;
	List<List<EnemyBrain>> enemies;
	/// <summary>
	/// completed[k] ensures room k's reward is spawned only once.
	/// </summary>
	bool[] completed;

	void Start () {
		lc = GetComponent<LevelChunks> ();
		enemies = new List<List<EnemyBrain>> ();
		enemies.Add (new List<EnemyBrain> ());
		enemies.Add (new List<EnemyBrain> ());
		enemies.Add (new List<EnemyBrain> ());
		for (int i = 0; i < 3; i++) {
			lc.UpRoom (10, 7);
		}
		lc.GenerateLevel (0.7f, 1);
		dress = GetComponent<DressingSpawner> ();
		dress.SpawnEndDoor (lc.LastCellPosition, "none", 0.075f, 5f);
		dress.SpawnButthole (lc.FirstCellPosition, 0.075f, 5f);

		completed = new bool[3];
		for (int k = 0; k < 3; k++) {
			completed [k] = false;
			for (int i = 2; i < 8; i++) {
				// Room k's enemies go at x columns 5 + 10k + 2 through 5 + 10k + 7, so room 1 uses
				// columns 17 to 22.
				int c = 5 + k * 10 + i;
				// Cascading rolls give roughly: bat 30%, dropper 21%, mole 14.7%, devilball 10.3%,
				// goblin 16.8%, and nothing about 7.2%.
				if (Like (30)) {
					Ugh (dress.bat, lc.RandomPositionOnXAxis (c), k, i);
				} else if (Like (30)) {
					Ugh (dress.dropper, lc.RandomPositionOnXAxis (c), k, i);
				} else if (Like (30)) {
					Ugh (dress.mole, lc.GroundPositionOnXAxis (c), k, i);
				} else if (Like (30)) {
					Ugh (dress.devilball, lc.GroundPositionOnXAxis (c), k, i);
				} else if (Like (70)) {
					Ugh (dress.goblin, lc.GroundPositionOnXAxis (c), k, i);
				}
			}
		}

	}

	void Update () {
		for (int k = 0; k < 3; k++) {
			int sum = enemies [k].Count;

			if (sum == 0) {
				if (!completed [k]) {
					completed [k] = true;

					// The reward lands one unit above the ground at column 10k + 11, for example
					// column 21 for room 1.
					Vector2 nice = lc.GroundPositionOnXAxis (k * 10 + 11);
					if (Random.Range (0, 100) < 50) {
						dress.Spawn (PlayerItemSpawner.RandomGun (true, false), nice + Vector2.up, true);
					} else {
						dress.Spawn (PlayerItemSpawner.RandomHead (true, false), nice + Vector2.up, true);
					}
				}
			} else {
				for (int i = 0; i < sum; i++) {
					// After RemoveAt, i and sum are both decremented so the element that shifted
					// into slot i is checked next.
					if (enemies [k][i] == null || enemies [k][i].life.DEAD) {
						enemies [k].RemoveAt (i);
						i--;
						sum -= 1;
					}
				}
			}
		}
	}

	void Ugh(GameObject g, Vector2 pos, int k, int i) {
		GameObject obj = dress.Spawn (g, pos, true);
		EnemyBrain obje = obj.GetComponent<EnemyBrain> ();
		if (obje == null) {
			// Falls back to a child EnemyBrain when the spawned root has none.
			obje = obj.GetComponentInChildren<EnemyBrain> ();
		}
		enemies [k].Add (obje);
	}

	bool Like(int chance) {
		return Random.Range (0, 100) < chance;
	}
}
