/*
 * Builds a randomly chunked cave level whose length grows with the current difficulty, then fills
 * it with creatures. Start keeps adding one of seven chunk shapes until the level is wide enough.
 * It then generates the geometry and places snakes, critters and enemies at positions the chunk
 * builder supplies. Difficulty 1 gets a fixed budget of mixed enemies, and other difficulties get
 * spawn rolls per ground and per wall.
 */
using UnityEngine;

public class Cave : MonoBehaviour {

	LevelGenHelper gen;

	void Start () {

		gen = GetComponent<LevelGenHelper> ();

		StateSaver.SetLevelIndex (100 + CurrentLevelCounter.DIFFICULTY);

		int i = 0;
		int j = 0;

		// Repeats until LevelWidth reaches 15 per difficulty step, for example 30 at difficulty 2.
		while (gen.CHUNK.LevelWidth < 15 * CurrentLevelCounter.DIFFICULTY) {

			// i restarts at 0 and is stepped after each check, so exactly one of the seven
			// branches matches j. j runs 0 to 6 because the int form of Random.Range excludes its
			// maximum, so j = 3 picks Room.
			i = 0; 
			j = Random.Range (0, 7);

			if (i == j) {
				gen.CHUNK.Corridor (-1, false);
			}
			i++;

			if (i == j) {
				gen.CHUNK.Donut (0, 0);
			}
			i++;

			if (i == j) {
				gen.CHUNK.Downut ();
			}
			i++;

			if (i == j) {
				gen.CHUNK.Room (-1, -1, false);
			}
			i++;

			if (i == j) {
				gen.CHUNK.Dipp (-1, -1);
			}
			i++;

			if (i == j) {
				gen.CHUNK.Climb (-1);
			}
			i++;

			if (i == j) {
				gen.CHUNK.Fall (-1);
			}
			i++;

		}

		gen.CHUNK.GenerateLevel(0.7f, 1);

		gen.SpawnSnakes (5f);

		if (CurrentLevelCounter.DIFFICULTY == 3) {
			gen.SpawnSpecialSnake (gen.CHUNK.RandomGroundPosition(true), "CaveSpecial", Vector2.down * 30);
		}

		// One snail roll and one fly roll for each unit of level width. A wall position of
		// near-zero length is skipped rather than used as a spawn point.
		for (int c = 0; c < gen.CHUNK.LevelWidth; c++) {
			if (gen.Like (5)) {
				Vector2 rr = gen.CHUNK.RandomWallPosition (false);
				if (rr.magnitude > 0.001f) {
					gen.DRESS.SpawnCritter (rr, CritterBehaviour.CritterType.Snail);
				}
			}
			if (gen.Like (5)) {
				gen.DRESS.SpawnCritter (gen.CHUNK.RandomAirPosition (false), CritterBehaviour.CritterType.Fly);
			}
		}

		if (CurrentLevelCounter.DIFFICULTY == 1) {

			// Spreads a budget of six between goblins, bats and droppers: 0 to 4 goblins, then 0
			// to 4 bats capped by what is left, and every remaining slot becomes a dropper. For
			// example, 3 goblins and a bat roll of 4 give 3 bats and 0 droppers.
			int totalp = 6;

			int cool = Random.Range (0, 5);
			totalp -= cool;
			for (int i1 = 0; i1 < cool; i1++) {
				gen.SpawnOnGround (gen.DRESS.goblin, 100, true, true);
			}

			cool = Mathf.Min (Random.Range (0, 5), totalp);
			totalp -= cool;
			for (int i1 = 0; i1 < cool; i1++) {
				gen.SpawnInAir (gen.DRESS.bat, 100, true);
			}

			for (int i1 = 0; i1 < totalp; i1++) {
				gen.SpawnInAir (gen.DRESS.dropper, 100, true);
			}

		} else {
			
			// Droppers are only added above difficulty 2.
			for (int i1 = 0; i1 < gen.GROUNDS; i1++) {
				gen.SpawnInAir (gen.DRESS.bat, 20, false);
				if (CurrentLevelCounter.DIFFICULTY > 2) {
					gen.SpawnInAir (gen.DRESS.dropper, 15, true);
				}
			}
			for (int i1 = 0; i1 < gen.GROUNDS; i1++) {
				gen.SpawnOnGround (gen.DRESS.goblin, 20, true, true);
				gen.SpawnOnGround (gen.DRESS.mole, 10, true, true);
			}
			
			for (int i1 = 0; i1 < gen.WALLS; i1++) {
				gen.SpawnOnWall (gen.DRESS.slug, 10, true);
			}

		}

	}
}
