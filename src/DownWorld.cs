/*
 * Builds one DownWorld level whose length and enemy mix scale with CurrentLevelCounter.DIFFICULTY,
 * and saves 300 plus that difficulty as the level index. It chains drops that alternate sides,
 * each followed by one randomly chosen chunk, then generates the level. After generation it places
 * snakes, flower clusters and enemies through LevelGenHelper.
 */
using UnityEngine;

public class DownWorld : MonoBehaviour {

	private LevelGenHelper gen;

	void Start () {
		StateSaver.SetLevelIndex(300 + CurrentLevelCounter.DIFFICULTY);
		gen = GetComponent<LevelGenHelper>();
		int chunk = 0;
		int quick = 0;
		int sidemin = 1;
		// There are 2 + DIFFICULTY drops, so difficulty 2 gives 4 drops.
		for(int i=0; i<2 + 1 * CurrentLevelCounter.DIFFICULTY; i++) {
			int h = Random.Range(5, 9);
			gen.CHUNK.ThickFall(sidemin, h, 10, false);
			sidemin *= -1;
			chunk = 0;
			// Resetting chunk and drawing quick from 0 to 3 makes exactly one of the four
			// following checks match; for example, quick = 2 adds a Donut.
			quick = Random.Range(0, 4);
			if(chunk == quick) {
				gen.CHUNK.Room(-1, -1, false);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.LeftRoom(-1, -1);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.Donut(0, 0);
			}
			chunk++;
			if(chunk == quick) {
				gen.CHUNK.LeftDonut(0, 0);
			}
			chunk++;
		}
		gen.CHUNK.GenerateLevel(0.7f);
		gen.SpawnSnakes(5f);

		// The special doorway is placed only at difficulty 3.
		if(CurrentLevelCounter.DIFFICULTY == 3) {
			gen.SpawnSpecialSnake(gen.CHUNK.RandomGroundPosition(true), "DownWorldSpecial", Vector2.right * 30f);
		}
		int clusterCount = Random.Range(2, 6);
		for(int i=0; i<clusterCount; i++) {
			Vector2 center = gen.CHUNK.RandomGroundPosition();
			int flowerCount = Random.Range(3, 9);
			for(int j=0; j<flowerCount; j++) {
				gen.DRESS.Spawn(gen.DRESS.flowerball, center + Random.insideUnitCircle * 0.5f, true);
			}
		}
		// Integer division sets the counts: with 50 ground cells the loop runs 12 times, and with
		// 50 air cells the air loop below runs 3 times. Devilballs join from difficulty 2, wall
		// cannons from difficulty 4, and fatbugs only at difficulties 2 and 4.
		for(int i=0; i<gen.GROUNDS/4; i++) {
			gen.SpawnOnGround(gen.DRESS.devilrunner, 50, true, false);
			if(CurrentLevelCounter.DIFFICULTY > 1) {
				gen.SpawnOnGround(gen.DRESS.devilball, 40, true, false);
			}
		}
		for(int i=0; i<gen.AIRS/16; i++) {
			gen.SpawnInAir(gen.DRESS.bitefly, 40, false);
			gen.SpawnInAir(gen.DRESS.slug, 40, false);
			if(CurrentLevelCounter.DIFFICULTY > 2) {
				gen.SpawnInAir(gen.DRESS.wallcanon, 35, false);
			} 
			if(CurrentLevelCounter.DIFFICULTY == 2 || CurrentLevelCounter.DIFFICULTY == 4) {
				gen.SpawnInAir(gen.DRESS.fatbug, 30, false);
			}
		}
	}
}
