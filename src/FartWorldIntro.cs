/*
 * Loads tiles and generates the level, then places the entrance and exit at random helper start
 * and end positions. Each column has a 10% chance of a LittleGuy critter on random ground. Finally
 * it revives the player with 1 and allows pausing.
 */
using UnityEngine;

public class FartWorldIntro : MonoBehaviour {

	LevelChunks lc;
	DressingSpawner loc_dressing_spawner;

	float bopskulldelay;

	// Use this for initialization
	void Start () {

		lc = GetComponent<LevelChunks>();
		loc_dressing_spawner = GetComponent<DressingSpawner>();

		LevelGenHelper lgh = FindObjectOfType<LevelGenHelper>();
		lgh.LoadTiles();

		Vector2 buttstart = lc.CurrentWalkerPosition() + new Vector2(2.5f, 5);


		lc.GenerateLevel(0.5f);

		loc_dressing_spawner.SpawnButthole(lgh.startpositions[Random.Range(0, lgh.startpositions.Count)], 0.075f, 5);
		loc_dressing_spawner.SpawnEndDoor(lgh.endpositions[Random.Range(0, lgh.endpositions.Count)], "none", 0.075f, 5);

		int cap = 4 + CurrentLevelCounter.DIFFICULTY;

		for(int i = 0; i < lc.LevelWidth; i ++){
			// One roll per column, so a level 40 wide averages about 4 critters.
			if(Like(10))
				loc_dressing_spawner.SpawnCritter(lc.RandomGroundPosition(false), CritterBehaviour.CritterType.LittleGuy);
		}

		GameControls.player.life.ComeBackToLife(1);

        GameControls.god.canpause = true;

	}

	bool Like(int chance){
		return Random.Range(0, 100) < chance;
	}

	void Update(){
	}
}
