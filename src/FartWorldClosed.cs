/*
 * Adds random chunk types until the level is 20 + 20 × difficulty wide, for example 60 at
 * difficulty 2. The entrance goes on the ground at x 0 and the exit at LevelRight - 1. Each column
 * gets capped enemy spawns. Update draws debug crosses for air, ground and wall points.
 */
using UnityEngine;

public class FartWorldClosed : MonoBehaviour {

	LevelChunks				lc;
	DressingSpawner 	loc_dressing_spawner;
	LevelGenHelper		gen;

	// Use this for initialization
	void Start () {

		gen = GetComponent<LevelGenHelper>();
		lc = GetComponent<LevelChunks>();
		loc_dressing_spawner = GetComponent<DressingSpawner>();

		// t is 0 to 6. The rising counter i matches it to exactly one of seven chunk builders per
		// pass.
		while(gen.CHUNK.LevelWidth < 20 + 20 * CurrentLevelCounter.DIFFICULTY){
			int t = Random.Range(0, 7);
			int i = 0;
			if(t == i) gen.CHUNK.Corridor();
			i++;
			if(t == i) gen.CHUNK.Donut();
			i++;
			if(t == i) gen.CHUNK.Downut();
			i++;
			if(t == i) gen.CHUNK.Room();
			i++;
			if(t == i) gen.CHUNK.Dipp();
			i++;
			if(t == i) gen.CHUNK.Climb();
			i++;
			if(t == i) gen.CHUNK.Fall();
			i++;
		}

		lc.GenerateLevel(0.5f);

		loc_dressing_spawner.SpawnButthole(lc.GroundPositionOnXAxis(0), 0.075f, 5);
		loc_dressing_spawner.SpawnEndDoor(lc.GroundPositionOnXAxis(lc.LevelRight - 1), "none", 0.075f, 5);

		// Walks x from 5 up to width - 6 in steps of 4 to 6. At each stop Like(50) gives a tomb
		// about half the time.
		for(int i = 5; i < lc.LevelWidth - 5; i += Random.Range(4,7)){
			if(Like(50)) loc_dressing_spawner.Spawn(loc_dressing_spawner.deathTomb, lc.GroundPositionOnXAxis(i));
		}

		for(int i = 0; i < lc.LevelWidth; i ++){
			gen.SpawnOnGround(gen.DRESS.jumpfly,5);
			gen.SpawnInAir(gen.DRESS.dropper,5);
			gen.SpawnInAir(gen.DRESS.bat,5);
			gen.SpawnInAir(gen.DRESS.ghost,5);
			gen.SpawnOnGround(gen.DRESS.walljumper,5);
			gen.SpawnOnGround(gen.DRESS.devilrunner,5);
			gen.SpawnOnGround(gen.DRESS.devilball,5);
			gen.SpawnInAir(gen.DRESS.bigCloud,10);
			gen.SpawnInAir(gen.DRESS.fatbug,10);
		}

	}

	/// <summary>
	/// Returns true with the given percent chance. Random.Range(0, 100) on ints yields 0 to 99.
	/// </summary>
	bool Like(int chance){
		return Random.Range(0, 100) < chance;
	}

	void Update(){
		foreach(Vector2 v in lc.AirPositions()){
			GameControls.DrawCross(v, Color.yellow);
		}

		foreach(Vector2 v in lc.GroundPositions()){
			GameControls.DrawCross(v, Color.red);
		}

		foreach(Vector2 v in lc.WallPositions()){
			GameControls.DrawCross(v, Color.green);
		}
	}

}
