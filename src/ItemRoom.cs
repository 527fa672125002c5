/*
 * Builds one 24x4 room with an exit to CaveBoss near its end and an entry at its start, then lines
 * up a display for every locked head, gun and backpack from left to right.
 */
using UnityEngine;

public class ItemRoom : MonoBehaviour
{
	LevelChunks lc;
	DressingSpawner dress;
	RoomDecorator dec;

	void Start () {
		lc = GetComponent<LevelChunks>();
		dec = GetComponent<RoomDecorator>();
		lc.Room(24, 4, false);
		lc.GenerateLevel(0.5f, -1);

		dress = GetComponent<DressingSpawner>();
		dress.SpawnEndDoor(lc.LastCellPosition + Vector2.down * 4, "CaveBoss", 0.075f, 5f);
		dress.SpawnButthole(lc.FirstCellPosition, 0.075f, 5f);

		PlayerItemSpawner ps = FindObjectOfType<PlayerItemSpawner>();
		Vector2 spawnpos = new Vector2(3, 2f);
		float d1 = 2.0f;
		float d2 = 1f;
		// Items are 2 units apart, and each category gets one extra unit before it. With two
		// locked heads, the first gun altar sits at x = 3+2+2+1 = 8.
		for (int i = 0; i < ps.lockedheads.Count; i++) {
			dec.SpawnHeadTomb(spawnpos, ps.lockedheads[i]);
			spawnpos.x += d1;
		}
		spawnpos.x += d2;
		for (int i = 0; i < ps.lockedguns.Count; i++) {
			dec.SpawnGunAltar(spawnpos, ps.lockedguns[i]);
			spawnpos.x += d1;
		}
		spawnpos.x += d2;
		for (int i = 0; i < ps.lockedbackpacks.Count; i++) {
			dec.SpawnBackPackRack(spawnpos, ps.lockedbackpacks[i]);
			spawnpos.x += d1;
		}

		StemHandler.Activate(1);
	}

	void Update () {

	}
}
