/*
 * Builds one 30 by 10 room with an exit to "DevLevel" and scatters ghosts or bitefly clusters
 * across it. It also places ten chests in a row along y = 0.
 */
using UnityEngine;

public class GhostLevel : MonoBehaviour {

	private LevelChunks lc;
	private DressingSpawner dress;

	void Start () {
		lc = GetComponent<LevelChunks>();
		lc.Room(30, 10, false);
		lc.GenerateLevel(0.7f, -1);
		dress = GetComponent<DressingSpawner>();
		dress.SpawnEndDoor(lc.LastCellPosition, "DevLevel", 0.075f, 5f);
		dress.SpawnButthole(lc.FirstCellPosition, 0.075f, 5f);
		// From column 8, every third column has a 50% chance of a spawn; quick then picks either
		// one ghost or a cluster of 1 to 3 biteflies.
		for(int i=8; i<lc.LevelWidth; i+=3) {
			if(Random.Range(0, 100) < 50) {
				int j = 0;
				int quick = Random.Range(0, 2);
				if(j == quick) {
					dress.Spawn(dress.ghost, lc.RandomPositionOnXAxis(i), true);
				}
				j++;
				if(j == quick) {
					dress.SpawnCluster(dress.bitefly, lc.RandomPositionOnXAxis(i), Random.Range(1, 4), 1f);
				}
				j++;
			}
		}
		for(int i=0; i<10; i++) {
			// The chests sit at x = 0, 3 and so on up to 27.
			dress.Spawn(dress.chest, new Vector2(i * 3, 0f), true);
		}
	}

	void Update () {
		
	}
}
