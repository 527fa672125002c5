/*
 * Builds a short fixed-shape level: a 5x5 block, one random block with an occasional floating
 * block above it, and a closing 5x5 block. The entry goes at (1,8), the player gets
 * ComeBackToLife(1), and pausing is enabled.
 */
using UnityEngine;

public class RobotLandsIntro : MonoBehaviour
{
	LevelChunks lc;
	DressingSpawner dress;
	Merchant merch;

	void Start ()
	{
		lc = GetComponent<LevelChunks>();
		dress = GetComponent<DressingSpawner>();

		lc.Block(5,5,false);

		for (int i = 0, len = 1; i < len; i++) {
			int w = Random.Range(4, 6);
			int h = Random.Range(1, 5);
			lc.Block(w, h, false);
			if (Random.Range(0, 100) < 30) {
				int ss = 0, fh = Random.Range(h+3, h+8);
				lc.Step(ss, fh);
				lc.Block(Random.Range(1,w-1), Random.Range(1,h), false);
				lc.Step(-ss, -fh);
			}

			int step = 4;
			if (Random.Range(0, 2) == 0) {
				w = 8;
			}

			lc.Step(Random.Range(0, step), Random.Range(0, 3));
		}

		lc.Block(5,5,false);

		// Read before GenerateLevel, so the exit lands 8 units above the walker point after the
		// closing block.
		Vector2 doorPosition = lc.CurrentWalkerPosition();

		lc.LevelCeiling += 20;
		lc.LevelFloor += 4;
		lc.GenerateLevel(0.5f, 1);

		Vector2 doorpos = Vector2.up * 8 + Vector2.right * 1;
		dress.SpawnButthole(doorpos, 0.075f, 3.0f);
		dress.SpawnEndDoor(doorPosition + Vector2.up * 8, "none", 0.075f, 3.0f);
		GameControls.player.life.ComeBackToLife(1);

		GameControls.god.canpause = true;
	}

	void Update ()
	{
	}
}
