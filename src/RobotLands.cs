/*
 * Generates a robot world level whose length grows with difficulty. Each part is a block,
 * sometimes with a floating block above it, and sometimes followed by a wide gap whose two edges
 * are recorded. After generation it places mushrooms, an entry at the left ground, an exit above
 * the rightmost ground point, fake platforms across each gap, and enemies chosen by difficulty.
 * Update draws colored markers on the air, ground and wall positions every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotLands : MonoBehaviour
{
	LevelChunks lc;
	DressingSpawner dress;

	void Start ()
	{
		StateSaver.SetLevelIndex(200 + CurrentLevelCounter.DIFFICULTY);
		lc = GetComponent<LevelChunks>();
		dress = GetComponent<DressingSpawner>();

		List<Vector2> hiddenTurretLocations = new List<Vector2>();

		// Difficulty 1 gives 2 parts, 2 gives 5 and 3 gives 8.
		int parts = CurrentLevelCounter.DIFFICULTY * 3 - 1;

		for (int i = 0; i < parts; i++) {
			int w = Random.Range(4, 6);
			int h = Random.Range(1, 5);
			lc.Block(w, h, false);

			if (Random.Range(0, 100) < 30) {
				// The floating block sits h+3 to h+7 cells up. The walker then steps back, so the
				// main path continues from the same point.
				int ss = 0, fh = Random.Range(h+3, h+8);
				lc.Step(ss, fh);
				lc.Block(Random.Range(1,w-1), Random.Range(1,h), false);
				lc.Step(-ss, -fh);
			}

			// Gap edges are added in pairs, before and after the 9-15 unit step, and the platform
			// loop below reads them as start and end.
			if (Random.Range(0, 100) < 30) {
				hiddenTurretLocations.Add(lc.Generator.Position() + Vector2.up * h);
				lc.Step(Random.Range(9, 16), Random.Range(-3, 3));
				hiddenTurretLocations.Add(lc.Generator.Position() + Vector2.up * h);
			} else {
				int step = 4;
				if (Random.Range(0, 2) == 0) {
					w = 8;
				}
				lc.Step(Random.Range(0, step), Random.Range(0, 3));
			}

		}
		lc.Block(5, 5, false);

		lc.GenerateLevel(0.5f, 1);

		lc.LevelFloor += 4;
		lc.LevelCeiling += 20;

		for (int i = 0; i < 9; i++) {
			dress.SpawnCritter(lc.RandomGroundPosition(false), CritterBehaviour.CritterType.Mushroom);
		}

		Vector2 point = lc.GroundPositionOnXAxis(0, -1);
		dress.SpawnButthole(point + new Vector2(1, 2f), 0.075f, 5f);

		// Scans for the ground point with the largest x. Starting from zero means r stays at the
		// origin if no point lies right of x=0.
		Vector2 r = Vector2.zero;
		for (int i = 0; i < lc.GroundPositions().Count; i++) {
			if (lc.GroundPositions()[i].x > r.x) {
				r = lc.GroundPositions()[i];
			}
		}
		dress.SpawnEndDoor(r + new Vector2(0, 1), "none", 0.075f, 5f);

		LevelGenHelper g = GetComponent<LevelGenHelper>();
		if (CurrentLevelCounter.DIFFICULTY == 3) {
			g.SpawnSpecialSnake(g.CHUNK.RandomGroundPosition(true), "RobotLandsSpecial", Vector2.down * 30);
		}

		// Platforms are spaced by turretoffset, starting at offset and stopping turretoffset short
		// of the far edge. For a 12-unit gap with both values at 3.5, j takes 3.5 and 7, giving
		// platforms near 4 and 7.5 along the gap.
		for (int i = 0; i < hiddenTurretLocations.Count; i += 2) {
			Vector2 start = hiddenTurretLocations[i];
			Vector2 end = hiddenTurretLocations[i + 1];

			Vector2 dir = (end - start).normalized;

			float offset = Random.Range(3f, 4f);
			float turretoffset = Random.Range(3f, 4f);

			float j = offset;
			while (j < (start - end).magnitude - turretoffset) {
				Vector2 pos = start + dir * (j + 0.5f) + Random.insideUnitCircle * 0.5f;
				dress.Spawn(dress.fakePlatform, pos, false);
				j += turretoffset;
			}

		}

		// b is drawn from -1 to 2 twice. A negative draw spawns nothing but raises num by one, so
		// the walkers fill whatever is left. For example, b=2 then b=-1 gives 2 ballerbots, no
		// boxbots and 3 walkers.
		if (CurrentLevelCounter.DIFFICULTY == 1) {
			int num = 4;
			int b = Random.Range(-1, 3);
			for (int i = 0; i < b; i++) {
				g.SpawnOnGround(g.DRESS.ballerbot,100,true,false);
			}
			num -= b;
			b = Random.Range(-1, 3);
			for (int i = 0; i < b; i++) {
				g.SpawnInAir(g.DRESS.boxbot,100,false);
			}
			num -= b;
			for (int i = 0; i < num; i++) {
				g.SpawnOnGround(g.DRESS.robotwalker,100,true,false);
			}

		} else {
			// For each unit of level width, the chain moves to the next spawner only when the
			// previous call returns false. Robotwalkers are tried only above difficulty 2, and a
			// wall turret is the last choice.
			for (int i = 0; i < lc.LevelWidth; i++) {
				if (g.SpawnInAir(dress.boxbot, 15, true)) { }
				else if (g.SpawnOnGround(dress.ballerbot, 5, true, true)) { }
				else if (CurrentLevelCounter.DIFFICULTY > 2 && g.SpawnOnGround(dress.robotwalker, 8, true, true)) { }
				else g.SpawnOnWall(dress.shootingturret, 7, true);

				if (Like(5)) dress.SpawnCritter(lc.RandomGroundPosition(false), CritterBehaviour.CritterType.LittleGuy);
			}
		}

		lc.Generator.ceiling += 8;
	}

	/// <summary>
	/// Returns true with a chance of chance percent, so Like(5) succeeds on draws 0-4 out of 0-99.
	/// </summary>
	bool Like(int chance) {
		return Random.Range(0, 100) < chance;
	}

	void Update () {

		foreach (var v in lc.AirPositions()) {
			GameControls.DrawCross(v, Color.yellow, 0.05f, 0.1f);
		}
		foreach (var v in lc.GroundPositions()) {
			GameControls.DrawCross(v, Color.red, 0.05f, 0.1f);
		}
		foreach (var v in lc.WallPositions()) {
			GameControls.DrawCross(v, Color.green, 0.05f, 0.1f);
		}
	}
}
