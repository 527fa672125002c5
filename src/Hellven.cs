/*
 * Builds a level at least 50 wide from random chunks, choosing its chunk and enemy set by whether
 * the water body is active. Its exit leads back into "Hellven".
 */
using UnityEngine;

public class Hellven : MonoBehaviour {

	private LevelChunks lc;
	private DressingSpawner dress;
	public WaterBody water;
	private bool underwater;

	void Start () {
		lc = GetComponent<LevelChunks>();
		underwater = true;
		// Like(0) passes only if Random.Range(0, 100) is below 0, which never happens, so the
		// water stays active and underwater stays true.
		if(Like(0)) {
			water.gameObject.SetActive(false);
			underwater = false;
		}
		int x = 0;
		int q = 0;
		// Chunks are added until LevelWidth reaches 50; q picks Donut or UpRoom when underwater,
		// and Corridor or DownRoom otherwise.
		while(lc.LevelWidth < 50) {
			x = 0;
			q = Random.Range(0, 2);
			if(x == q) {
				if(underwater) {
					lc.Donut(0,0);
				} else {
					lc.Corridor(-1, false);
				}
			}
			x++;
			if(x == q) {
				if(underwater) {
					lc.UpRoom(-1, -1);
				} else {
					lc.DownRoom(-1, -1);
				}
			}
			x++;
		}
		lc.GenerateLevel(0.7f);
		dress = GetComponent<DressingSpawner>();
		dress.SpawnEndDoor(lc.LastCellPosition, "Hellven", 0.075f, 5f);
		dress.SpawnButthole(lc.FirstCellPosition, 0.075f, 5f);
		// Six passes place six slugs, plus six fish when underwater.
		for(int i=0; i<6; i++) {
			dress.Spawn(dress.slug, lc.RandomAirPosition(), true);
			if(underwater) {
				dress.Spawn(dress.fish, lc.RandomAirPosition(), true);
			}
		}
	}
	private bool Like(int chance) {
		return(Random.Range(0, 100) < chance);
	}
}
