/*
 * Builds a vertical climb: a wide base block, then five 3x3 blocks stacked 10-14 units apart
 * upward, each with a rune above it. Fake-platform ladders lead up to each rune, alternating 6
 * units left and right. Turrets, mushrooms, enemies and a gun altar at the top rune fill the rest.
 * Update draws colored markers on the air, ground and wall positions every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotLandsSpecial : MonoBehaviour
{
	LevelChunks lc;
	DressingSpawner dress;
	void Start ()
	{
		StateSaver.SetLevelIndex(210);
		lc = GetComponent<LevelChunks>();
		dress = GetComponent<DressingSpawner>();

		LevelGenHelper gen = FindObjectOfType<LevelGenHelper>();
		// The entry is placed relative to the walker before the base block, and the exit relative
		// to the walker after it.
		Vector2 doorPos = lc.CurrentWalkerPosition() + new Vector2(4, 6);

		lc.FartBlock(25, 3, false);

		Vector2 headPos = lc.CurrentWalkerPosition() + new Vector2(-4, 6);
		List<Vector2> turretPositions = new List<Vector2>();
		List<Vector2> runePositions = new List<Vector2>();

		// Moves 10 units left of the base block's end. That point starts the first ladder, and
		// each later turret point, 2 units left of a block, starts the next ladder.
		int walkerX = -10, walkerY = 0;

		lc.Step(walkerX, walkerY);
		turretPositions.Add(lc.CurrentWalkerPosition());
		for (int i = 0; i < 5; i++) {
			lc.Step(Random.Range(-3, 4), Random.Range(10, 15));
			lc.FartBlock(3, 3, false);

			turretPositions.Add(lc.CurrentWalkerPosition() + Vector2.left * 2);
			runePositions.Add(lc.CurrentWalkerPosition() + new Vector2(-2, 5));
		}

		lc.GenerateLevel(0.5f, 1);

		lc.LevelLeft -= 5;
		lc.LevelRight += 5;

		lc.LevelCeiling += 5;

		dress.SpawnButthole(doorPos, 0.075f, 5f);
		dress.SpawnEndDoor(headPos, "none", 0.075f, 5f);

		// The first ladder starts 5 units along and later ladders start 4 units along. Platforms
		// follow every 3 units until 2 short of the rune, with up to 1.5 of x jitter. For example,
		// a 13-unit rise gives platforms at 5.5 and 8.5.
		Vector2 offset = Vector2.right * -6;
		int startI = 5;
		for (int i = 0; i < runePositions.Count; i++) {
			Vector2 start = turretPositions[i];
			Vector2 end = runePositions[i];

			Vector2 dir = (end - start).normalized;

			float offset2 = 3f;
			float turretoffset = startI;

			float j = turretoffset;
			while (j < (start - end).magnitude - 2f) {
				Vector2 pos = start + dir * (j + 0.5f);
				Vector2 offset3 = Random.insideUnitCircle;
				offset3.x = Random.Range(-1f, 1f) * 1.5f;
				offset3.y *= 0f;
				dress.Spawn(dress.fakePlatform, pos + offset + offset3, true);
				j += offset2;
			}
			offset *= -1f;
			startI = 4;
		}

		foreach (var r in runePositions) {
			dress.Spawn(dress.rune, r + Random.insideUnitCircle * 0.1f + Vector2.right * Random.Range(-1f, 1f), true).GetComponent<Glyph>().loot.staysInPlace = true;
		}

		for (int i = 0; i < 15; i++) {
			dress.SpawnCritter(lc.RandomGroundPosition(false), CritterBehaviour.CritterType.Mushroom);
		}
		for (int i = 0; i < 15; i++) {
			dress.SpawnCritter(lc.RandomWallPosition(false), CritterBehaviour.CritterType.Mushroom);
		}

		// The rune at index k gets k enemies, each randomly a boxbot, walker or ballerbot, so the
		// first rune gets none.
		int _enemies = 0;
		foreach (var e in runePositions) {
		for (int i = 0; i < _enemies; i++) {
			Vector2 pos = e + (Random.insideUnitCircle * 0.5f + Vector2.up) * 3;
			int k = Random.Range(0, 3);
			if (k == 0)
				dress.Spawn(dress.boxbot, pos, true);
			if (k == 1)
				dress.Spawn(dress.robotwalker, new Vector2(e.x + Random.Range(-1f, 1f), e.y), true);
			if (k == 2)
				dress.Spawn(dress.ballerbot, new Vector2(e.x + Random.Range(-1f, 1f), e.y), true);
		}
		_enemies++;
		}

		// Runes from the third one on get a turret 2 units to a random side and 2-4 units below.
		// The top rune also gets a second turret on the opposite side.
		for (int i = 2; i < runePositions.Count; i++) {
			Vector2 e = runePositions[i];
				float dir = 2f; if (Random.Range(0, 100) < 50) dir *= -1;
				e += Vector2.right * dir;
				e += Vector2.down * Random.Range(2f, 4f);
				dress.Spawn(dress.shootingturret, e, true);
			if (i == runePositions.Count - 1) {
				// sentries
				dir *= -1;
				e = runePositions[i];
				e += Vector2.right * dir;
				e += Vector2.down * Random.Range(2f, 4f);
				dress.Spawn(dress.shootingturret, e, true);
			}
		}

		Vector2 doorToGo = runePositions[runePositions.Count - 1];
		RoomDecorator deco = FindObjectOfType<RoomDecorator>();
		// A locked gun is offered unless the rocketgun flag is set, in which case a random gun is
		// offered instead.
		GameObject toSpawn = PlayerItemSpawner.GetLockedGun(4);
		if (PlayerItemSpawner.inst.rocketgun) toSpawn = PlayerItemSpawner.RandomGun(true, false);
		deco.SpawnGunAltar(doorToGo, toSpawn);
		StemHandler.Activate(1);
	}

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
