/*
 * Builds a corridor of ten dips and five blocks, adds an entry at (4,3) and an exit 7 units above
 * the last cell, and places a merchant hangout at 30% of the level width.
 */
using UnityEngine;

public class RobotCorridor : MonoBehaviour {

	LevelChunks lc;
	DressingSpawner dress;

	public GameObject glyph_prefab;

	Merchant merch;

	void Start () {
		lc = GetComponent<LevelChunks>();
		dress = GetComponent<DressingSpawner>();

		for (int i = 0; i < 10; i++) {
			lc.Dipp(2, Random.Range(2, 10));
		}
		for (int i = 0; i < 4; i++) {
			lc.Block(2, Random.Range(1, 7), false);
		}

		lc.Block(4, 5, false);

		lc.GenerateLevel(0.75f, 1);
		lc.LevelCeiling += 15;

		Vector2 doorpos = Vector2.up * 3 + Vector2.right * 4;
		dress.SpawnButthole(doorpos, 0.075f, 5f);
		dress.SpawnEndDoor(lc.LastCellPosition + Vector2.up * 7, "none", 0.075f, 5f);

		Vector2 pos = new Vector2(lc.LevelWidth * 0.3f - 0.5f, 2);

		RoomDecorator deco = FindObjectOfType<RoomDecorator>();
		deco.SpawnMerchantHangout(pos, 4, false);
	}

	void Update () {
	}
}
