/*
 * Builds the final boss level from a random mix of stepped rooms and climbs until it is 120 wide,
 * then adds an end room. It fills the level with a spirit, chests and flying enemies, and spawns
 * the boss head at x = 30 and the carcass at x = 1000. Start also sets level index 420, activates
 * stem 1 and grants an achievement. While the carcass exists but is not ACTIVE, Update spawns bop
 * skulls. Once it is active, Update calls StemHandler.BossDeath every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathBossLevel : MonoBehaviour {

	public GameObject	head, carcass;

	LevelChunks			lc;
	DressingSpawner 	loc_dressing_spawner;
	DeathBossCarcass	car;

	float							bopskulldelay;
	List<GameObject>	bopskulls = new List<GameObject>();


	// Use this for initialization
	void Start () {

		StateSaver.SetLevelIndex(420);

		lc = GetComponent<LevelChunks>();

		int len = 120;

		// t is 0 or 1, and the counter i selects the matching branch. A 0 steps down up to 5 or up
		// by 1 and adds a tall room; a 1 adds a climb.
		while(lc.LevelWidth < len){
			int t = Random.Range(0, 2);
			int i = 0;
			if(t == i){
				//Tile in
				lc.Step(0, Random.Range(-5,2));
				lc.Room(Random.Range(2,4), Random.Range(10,20));
			}
			i++;
			if(t == i){
				lc.Climb(Random.Range(3,6));
			}
			i++;
		}

		lc.Room(10, 15);

		lc.GenerateLevel(0, -1);

		loc_dressing_spawner = FindObjectOfType<DressingSpawner>();

		loc_dressing_spawner.SpawnButthole(lc.FirstCellPosition + Vector2.right, 0.075f, 10);

		//Put a ghost in the room
		Vector2 spiritpos = lc.CurrentWalkerPosition();
		Vector2 offset = Vector2.left * 5 + Vector2.up * 3;
		loc_dressing_spawner.Spawn(loc_dressing_spawner.spirit, spiritpos + offset, true);

		// Clears spawn positions around the spirit before the chests and enemies are placed.
		loc_dressing_spawner.RemoveSpawnPositionsAround(spiritpos + offset);

		for(int i = 0; i < 3; i ++){
			loc_dressing_spawner.Spawn(loc_dressing_spawner.chest, lc.RandomGroundPosition(true));
		}

		for(int i = 0; i < 15; i ++){
			loc_dressing_spawner.Spawn(loc_dressing_spawner.ghost, lc.RandomAirPosition());
			loc_dressing_spawner.Spawn(loc_dressing_spawner.flowerball, lc.RandomAirPosition());
		}

		for(int i = 0; i < 5; i ++){
			loc_dressing_spawner.Spawn(loc_dressing_spawner.fatbug, lc.RandomAirPosition());
		}

		loc_dressing_spawner.Spawn(head, Vector2.right * 30);

		car = loc_dressing_spawner.Spawn(carcass, Vector2.right * 1000).GetComponentInChildren<DeathBossCarcass>();

		StemHandler.Activate(1);

		SteamHandler.SetAchievement("beat_death");

	}

	void Update(){
		if(car != null){
			if(!car.ACTIVE){
				SpawnBopSkulls();
			}else{
				StemHandler.BossDeath();
			}
		}
	}

	/// <summary>
	/// After more than 1 second of accumulated time, destroyed skulls are pruned. Unity's == null
	/// is true for them, and j steps back after each RemoveAt. If fewer than 6 remain, one skull
	/// spawns 20 units left or right of the player. The timer resets only on a spawn, so at the cap
	/// it retries every frame.
	/// </summary>
	void SpawnBopSkulls(){
		Player p = GameControls.player;

		if(p.WRECKED) return;

		bopskulldelay += Time.deltaTime;

		if(bopskulldelay > 1){
			for(int i = bopskulls.Count, j = 0; j < i; j ++){
				if(bopskulls[j] == null){
					bopskulls.RemoveAt(j);
					i--;
					j--;
				}
			}

			if(bopskulls.Count < 6){
				Vector2 place = p.POSITION + Vector2.right * 20 * (Random.Range(0, 100) < 50 ? -1 : 1);
				bopskulls.Add(loc_dressing_spawner.Spawn(loc_dressing_spawner.bopSkull, place, false));
				bopskulldelay = 0;
			}
		}
	}

}
