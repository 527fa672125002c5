/*
 * Loads tiles through LevelGenHelper, then lays two rows of ten jittered fart blocks and 6 to 9
 * short upward walker runs. It generates the level, puts the entrance and exit at random helper
 * start and end positions, and fills each column with enemies chosen by difficulty. Update draws
 * debug crosses for air, ground and wall spawn points, then keeps up to 6 bop skulls alive near
 * the player. Only the first 20 skulls are worth coins.
 */
using UnityEngine;
using System.Collections.Generic;

public class FartWorld : MonoBehaviour {

	LevelChunks loc_level_chunks;
	DressingSpawner loc_dressing_spawner;

	float bopskulldelay;
	int bopskullsspawned = 0;
	List<GameObject> bopskulls = new List<GameObject>();

	// Use this for initialization
	void Start () {
		// The index is 400 plus difficulty, for example 402 on difficulty 2.
		StateSaver.SetLevelIndex(400 + CurrentLevelCounter.DIFFICULTY);
		loc_level_chunks = GetComponent<LevelChunks>();
		loc_dressing_spawner = GetComponent<DressingSpawner>();

		List<Vector2> spawns = new List<Vector2>();

		LevelGenHelper lgh = FindObjectOfType<LevelGenHelper>();
		lgh.LoadTiles();

		loc_level_chunks.StepTo(0, 0);



		int sx = 0, sy = 0;
		
		loc_level_chunks.GetWalkerCoords(ref sx, ref sy);

		Vector2 ok = loc_level_chunks.CurrentWalkerPosition() + new Vector2(-10, 6);

		// i = 1 and 2 give rows at y 10 and 20, with columns at x 0, 6, ... 54. Integer
		// Random.Range excludes its max, so x jitter is -4..3 and y jitter is -2..1.
		for(int i = 1; i < 3; i++){
			sy = i * 10;

			for(int j = 0; j < 10; j++){
				sx = j * 6;

				loc_level_chunks.StepTo(sx + Random.Range(-4,4), sy + Random.Range(-2,2));
				loc_level_chunks.FartBlock(5, 1);
			}
		}

		// isle is 6 to 9. tx falls in 14..45 and ty is one of 4, 14, 24 or 34. Each run steps the
		// walker up twice.
		int isle = Random.Range(6, 10);

		for(int i = 0; i < isle; i ++){

			int w = 2;

			int tx = Random.Range(1, 5) * 10 + Random.Range(4,6);
			int ty = Random.Range(0, 4) * 10 + 4;

			loc_level_chunks.StepTo(tx, ty);
			for(int j = 0; j < w; j ++){
				loc_level_chunks.Step(0, 1);
			}
		}

		Vector2 farpointposfarpoint = loc_level_chunks.CurrentWalkerPosition() + new Vector2(2.5f, 5);

		loc_level_chunks.GenerateLevel(0.5f);

		// The start and end lists need at least one entry each, or indexing throws.
		loc_dressing_spawner.SpawnButthole(lgh.startpositions[Random.Range(0, lgh.startpositions.Count)], 0.075f, 5);
		loc_dressing_spawner.SpawnEndDoor(lgh.endpositions[Random.Range(0, lgh.endpositions.Count)], "none", 0.075f, 5);

		// cap is 7 plus difficulty, and ghosts use twice that. Difficulties 1 to 4 each add their
		// own enemy set. Any other value gets ghosts only.
		int cap = 7 + CurrentLevelCounter.DIFFICULTY;

		for(int i = 0; i < loc_level_chunks.LevelWidth; i ++){
			lgh.SpawnInAir(loc_dressing_spawner.ghost, cap * 2);

			if(CurrentLevelCounter.DIFFICULTY == 1){
				lgh.SpawnOnGround(loc_dressing_spawner.goblin, cap);
				lgh.SpawnOnGround(loc_dressing_spawner.mole, cap);
				lgh.SpawnInAir(loc_dressing_spawner.bat, cap);
				lgh.SpawnInAir(loc_dressing_spawner.dropper, cap);
				lgh.SpawnOnWall(loc_dressing_spawner.slug, cap);
			}else if(CurrentLevelCounter.DIFFICULTY == 2){
				lgh.SpawnOnGround(loc_dressing_spawner.ballerbot, cap);
				lgh.SpawnOnGround(loc_dressing_spawner.robotwalker, cap);
				lgh.SpawnInAir(loc_dressing_spawner.boxbot, cap);
				lgh.SpawnOnWall(loc_dressing_spawner.shootingturret, cap);
			}else if(CurrentLevelCounter.DIFFICULTY == 3){
				lgh.SpawnOnGround(loc_dressing_spawner.devilrunner, cap);
				lgh.SpawnOnGround(loc_dressing_spawner.devilball, cap);
				lgh.SpawnInAir(loc_dressing_spawner.fatbug, cap);
				lgh.SpawnInAir(loc_dressing_spawner.bitefly, cap);
				lgh.SpawnOnWall(loc_dressing_spawner.wallcanon, cap);
			}
			if(CurrentLevelCounter.DIFFICULTY == 4){
				lgh.SpawnInAir(loc_dressing_spawner.fatbug, cap);
				lgh.SpawnOnGround(loc_dressing_spawner.devilball, cap);
				lgh.SpawnOnGround(loc_dressing_spawner.robotwalker, cap);
				lgh.SpawnOnWall(loc_dressing_spawner.shootingturret, cap);
				lgh.SpawnInAir(loc_dressing_spawner.dropper, cap);
				lgh.SpawnInAir(loc_dressing_spawner.bat, cap);
			}

		}



		// The floor is raised by 13 only after all spawning is done.
		lgh.CHUNK.LevelFloor += 13;
	}

	bool Like(int chance){
		return Random.Range(0, 100) < chance;
	}

	void Update(){
		foreach(Vector2 v in loc_level_chunks.AirPositions()){
			GameControls.DrawCross(v, Color.yellow);
		}

		foreach(Vector2 v in loc_level_chunks.GroundPositions()){
			GameControls.DrawCross(v, Color.red);
		}

		foreach(Vector2 v in loc_level_chunks.WallPositions()){
			GameControls.DrawCross(v, Color.green);
		}

		SpawnBopSkulls();
	}

	/// <summary>
	/// bopskullsspawned counts every spawn and is never reduced. From the 21st skull onward, each
	/// one's coin worth is set to 0.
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
				bopskullsspawned ++;
				Vector2 place = p.POSITION + Vector2.right * 20 * (Random.Range(0, 100) < 50 ? -1 : 1);
				bopskulls.Add(loc_dressing_spawner.Spawn(loc_dressing_spawner.bopSkull, place, false));
				if(bopskullsspawned > 20) bopskulls[bopskulls.Count - 1].GetComponent<EnemyBrain>().SetCoinWorth(0);
				bopskulldelay = 0;
			}
		}
	}

}
