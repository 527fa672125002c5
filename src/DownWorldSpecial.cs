/*
 * Builds the DownWorldSpecial level and saves 310 as the level index. It makes ten drops that
 * shrink from depth 10 to 1 on alternating sides, then a corridor and a room. It fills the air
 * with 25 enemies and 7 runes that stay where they are placed. Update draws debug crosses over the
 * air and ground cells.
 */
using UnityEngine;

public class DownWorldSpecial : MonoBehaviour {

	private LevelChunks lc;
	private DressingSpawner dress;

	void Start () {
		StateSaver.SetLevelIndex(310);
		lc = GetComponent<LevelChunks>();
		int h = -1;
		h = 10;
		int side = 1;
		for(; h>0; h--) {
			// The last flag is true only when h is 10, 2 or 1, which are the depths outside 3 to
			// 9.
			lc.ThickFall(side, h, 10, !(h > 2 && h < 10));
			side *= -1;
		}
		lc.Corridor(10, true);
		lc.Room(5, 7, true);
		lc.GenerateLevel(0.7f);
		dress = GetComponent<DressingSpawner>();
		dress.SpawnEndDoor(lc.LastCellPosition, "none", 0.075f, 5f);
		dress.SpawnButthole(lc.FirstCellPosition, 0.075f, 5f);
		int corridor = Mathf.RoundToInt(lc.LastCellPosition.x);
		// Five passes spawn one of each of five enemy kinds at random air positions.
		for(int i=0; i<5; i++) {
			dress.Spawn(dress.wallcanon, lc.RandomAirPosition(), true);
			dress.Spawn(dress.shootingturret, lc.RandomAirPosition(), true);
			dress.Spawn(dress.bitefly, lc.RandomAirPosition(), true);
			dress.Spawn(dress.bat, lc.RandomAirPosition(), true);
			dress.Spawn(dress.slug, lc.RandomAirPosition(), true);
		}
		for(int i=0; i<7; i++) {
			Glyph l = dress.Spawn(dress.rune, lc.RandomAirPosition(), true).GetComponent<Glyph>();
			l.loot.staysInPlace = true;
		}
		StemHandler.Activate(1);
	}
	private bool Like(int chance) {
		return(Random.Range(0, 100) < chance);
	}
	private void Update() {
		foreach(Vector2 c in lc.AirPositions()) {
			GameControls.DrawCross(c, Color.yellow, 0.05f, 0.1f);
		}
		foreach(Vector2 c in lc.GroundPositions()) {
			GameControls.DrawCross(c, Color.red, 0.05f, 0.1f);
		}
	}
}
