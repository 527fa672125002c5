/*
 * Builds the first DownWorld stage: three drops on alternating sides, each ending in a 3 by 4
 * room. It then spawns snakes and one or two flower clusters, revives the player with
 * ComeBackToLife(1) and enables pausing.
 */
using UnityEngine;

public class DownWorldIntro : MonoBehaviour {

	private LevelGenHelper gen;

	void Start () {
		gen = GetComponent<LevelGenHelper>();
		int chunk = 0;
		int quick = 0;
		int sidemin = 1;
		for(int i=0; i<3; i++) {
			// Each drop's depth is drawn from 4 to 6.
			int dif = Random.Range(4, 7);
			int width = Random.Range(4, 7);
			gen.CHUNK.ThickFall(sidemin, dif, 10, false);
			sidemin *= -1;
			gen.CHUNK.Room(3, 4, false);
			chunk++;
		}
		gen.CHUNK.GenerateLevel(0.7f);
		gen.SpawnSnakes(2f);
		int clusterCount = Random.Range(1, 3);
		for(int i=0; i<clusterCount; i++) {
			Vector2 center = gen.CHUNK.RandomGroundPosition();
			int flowerCount = Random.Range(3, 9);
			for(int j=0; j<flowerCount; j++) {
				gen.DRESS.Spawn(gen.DRESS.flowerball, center + Random.insideUnitCircle * 0.5f, true);
			}
		}
		GameControls.player.life.ComeBackToLife(1);
		GameControls.god.canpause = true;
	}
}
