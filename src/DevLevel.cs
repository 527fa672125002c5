/*
 * Builds a small test level of two rooms with an exit doorway back into "DevLevel", an entry at
 * the first cell, and a row of four doorways that each start a new game in another world. Every
 * frame it draws coloured debug crosses over the air, ground and wall positions reported by
 * LevelChunks. The surface helpers build flat ground segments from SurfaceBrain objects and
 * collect them in surfaces.
 */
using UnityEngine;
using System.Collections.Generic;

public class DevLevel : MonoBehaviour {

	private LevelChunks lc;
	private DressingSpawner dress;
	public List<SurfaceBrain> surfaces = new List<SurfaceBrain>();

	void Start () {
		lc = GetComponent<LevelChunks>();
		lc.Room(15, 8, false);
		lc.Room(3, 4, false);
		lc.GenerateLevel(1f, 1);
		dress = GetComponent<DressingSpawner>();
		dress.SpawnEndDoor(lc.LastCellPosition, "DevLevel", 0.075f, 5f);
		dress.SpawnButthole(lc.FirstCellPosition, 0.075f, 5f);
		// The four doorways sit at y = 1 and x = 4.5, 6.5, 8.5 and 10.5, because buffer starts at
		// 1.5 and grows by 2 after each spawn.
		Vector2 targ = new Vector2(3f, 1f);
		float buffer = 1.5f;
		SpawnSnake("Cave", targ + Vector2.right * buffer);
		buffer += 2f;
		SpawnSnake("RobotLands", targ + Vector2.right * buffer);
		buffer += 2f;		
		SpawnSnake("DownWorld", targ + Vector2.right * buffer);
		buffer += 2f;
		SpawnSnake("FartWorld", targ + Vector2.right * buffer);		
	}
	
	/// <summary>
	/// Setting startNewGame on the returned doorway is what separates these doorways from the
	/// normal level exit spawned in Start.
	/// </summary>
	private void SpawnSnake(string level, Vector2 pos) {
		WorldSnakeDoorway d = dress.SpawnEndDoor(pos, level, 0.075f, 5f);
		d.startNewGame = true;
	}
	
	/// <summary>
	/// Lays 100 one-unit segments at y = -4, covering x from -50 to 50.
	/// </summary>
	private void SmoothSurface() {
		for(int x=-50; x<50; x++) {
			MakeSurface(new Vector2(x, -4f), new Vector2(x+1, -4f));
		}
	}
	private void MakeSurface(Vector2 start, Vector2 end) {
		float deviance = 0f;
		GameObject g = new GameObject("Ground");
		SurfaceBrain s = g.AddComponent<SurfaceBrain>();
		// With deviance at 0 the random offset adds nothing, so start stays exactly where it was
		// passed in.
		start += Random.insideUnitCircle * deviance;
		Vector2 end2 = end + Random.insideUnitCircle * deviance;
		s.Setup(start, end);
		// Rotating the direction 90 degrees counterclockwise gives the normal: from (0,-4) to
		// (1,-4) the direction is (1,0) and the normal is (0,1), pointing up.
		Vector2 normal = end - start;
		normal = new Vector2(-normal.y, normal.x);
		s.SetNormal(normal);
		surfaces.Add(s);
	}
	
	void Update() {
		Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// The crosses are yellow for air, red for ground and green for walls.
		foreach(Vector2 c in lc.AirPositions()) {
			GameControls.DrawCross(c, Color.yellow, 0.05f, 0.1f);
		}
		foreach(Vector2 c in lc.GroundPositions()) {
			GameControls.DrawCross(c, Color.red, 0.05f, 0.1f);
		}
		foreach(Vector2 c in lc.WallPositions()) {
			GameControls.DrawCross(c, Color.green, 0.05f, 0.1f);
		}
	}
	
}
