/*
 * Builds the robot boss arena: a floor room, then towers laid out right to left, each with a
 * turret, plus mushrooms and a head or backpack reward above one tower. Update keeps the exit door
 * closed until the king is dead. It switches music stems once when the king first loses health and
 * again when he dies.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotBossLevel : MonoBehaviour
{
	public GameObject robking;

	LevelChunks lc;
	DressingSpawner dress;
	WorldSnakeDoorway door;
	RobotKing king;
	bool done;
	SoundEffectsBank sfx;

	bool reachedBoss;

	void Start ()
	{
		StateSaver.SetLevelIndex(220);
		
		sfx = gameObject.AddComponent<SoundEffectsBank>();

		king = FindObjectOfType<RobotKing>();

		lc = GetComponent<LevelChunks>();
		dress = GetComponent<DressingSpawner>();

		int size = 80;
		lc.Room(size/2, 5, false);

		int walkerX = 0, walkerY = 0;
		lc.GetWalkerCoords(ref walkerX, ref walkerY);
		walkerY += 15;
		List<Vector2> towerLocations = new List<Vector2>();

		Vector2 ss = Vector2.zero;

		// Index of the tower that carries the reward. If the loop breaks before reaching it, ss
		// stays at the origin.
		int secretTower = Random.Range(0, 5);

		// The walker moves left 6-9 units per tower from the room's end, and the loop stops as
		// soon as walkerX goes negative.
		for (int i = 0; i < 100; i++)
		{
			int w = Random.Range(1, 4);
			int h = Random.Range(1, 4);
			lc.StepTo(walkerX, walkerY + Random.Range(0, 6));
			lc.FartBlock(w, h, false);

			Vector2 pos = lc.CurrentWalkerPosition();
			// Moves the recorded point half a cell left and down by h*0.5-0.5. For example, h=3
			// lowers it by 1.
			pos.x -= 0.5f;
			pos.y -= h * 0.5f - 0.5f;
			towerLocations.Add(pos);
			
			walkerX -= Random.Range(6, 10);

			if (secretTower == i) {
				// secret tower
				ss = towerLocations[i] + Vector2.up * (h + 5f);
			}

			if (walkerX < 0) break;
		}

		lc.GenerateLevel(0.7f, 1);

		lc.LevelCeiling += 20;
		lc.LevelFloor += 8;

		Vector2 doorbasepos = Vector2.up * 7;
		Vector2 camCenter = doorbasepos + Vector2.right * size * 0.5f + Vector2.up * 2;

		// Replaces the camera anchors with one point per x from 0 to 79, all at y = 7+2 = 9.
		GameControls.camBrain.roomCenters.Clear();
		for (int i = 0; i < size; i++) {
			GameControls.camBrain.roomCenters.Add(new Vector2(i, camCenter.y));
		}

		dress.SpawnButthole(doorbasepos, 0.075f, 5f);
		door = dress.SpawnEndDoor(doorbasepos + Vector2.right * 70, "none", 0.075f, 5f);

		for (int i = 0; i < 9; i++) {
			 dress.SpawnCritter(lc.RandomGroundPosition(false), CritterBehaviour.CritterType.Mushroom);
		}

		for (int i = 0; i < towerLocations.Count; i++) {
			dress.Spawn(dress.shootingturret, towerLocations[i], true);
		}

		RoomDecorator dec = FindObjectOfType<RoomDecorator>();

		bool backpackLocked = PlayerItemSpawner.BackpackIsLocked(Backpack.Type.invincibility);
		bool headLocked = PlayerItemSpawner.HeadIsLocked(PlayerHead.HeadType.ghost);
		bool spawnHead = Random.Range(0, 100) < 50;

		// With neither reward locked, the choice is a coin flip. Otherwise a locked backpack takes
		// priority, and the head is chosen only when the backpack is not locked.
		if (headLocked || backpackLocked) {
			spawnHead = !backpackLocked;
		}

		if (spawnHead) {
			dec.SpawnHeadTomb(ss, PlayerItemSpawner.GetLockedHead(4));
		} else {
			dec.SpawnBackPackRack(ss, PlayerItemSpawner.GetLockedBackpack(3));
		}

		StemHandler.Nothing(-1f);
		StemHandler.Ambience(true);
		StemHandler.Activate(1);
	}

	void Update ()
	{
		// done latches after the king's death, so the door, stems and defeat sound are set only
		// once.
		if (done) return;
		if (king.life.DEAD) {
			done = true;
			door.allowEntry = true;

			StemHandler.Nothing(-1f);
			StemHandler.Ambience(true);
			sfx.BossDefeated();
		} else {
			door.allowEntry = false;
		}

		// The first loss of health counts as reaching the boss and switches to stem 2. This block
		// runs only on frames before the death check has latched done.
		if (reachedBoss) return;
		if (!king.life.ATFULLHEALTH) {
			StemHandler.Nothing(-1f);
			StemHandler.Ambience(true);
			StemHandler.Activate(2);
			reachedBoss = true;
		}
	}
}
