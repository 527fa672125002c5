/*
 * Builds a long level of dips, saves 110 as the level index and raises
 * CurrentLevelCounter.DIFFICULTY by one, with the exit set to keep the new difficulty. A head tomb
 * sits near the right end. Each frame Update moves the door's head to a point under the player at
 * y = -14, leading the player by an offset that grows while the player is below the door.
 */
using UnityEngine;

public class FloorIsLava : MonoBehaviour {
	
	private LevelChunks lc;
	private DressingSpawner dress;
	private WorldSnakeDoorway door;
	private float floorx;

	void Start () {
		StateSaver.SetLevelIndex(110);
		lc = GetComponent<LevelChunks>();
		int y = 0;
		for(int i=0; i<10; i++) {
			y = Random.Range(15, 20);
			// Only the last y drawn (15 to 19) stays in y, and StepTo below uses it.
			lc.Dipp(3, y);
		}
		int x = 0;
		int z = 0;
		// The walker coordinates are read before the platform room, so the final room starts at
		// the platform's origin moved down by that last y.
		lc.GetWalkerCoords(ref x, ref z);
		int platformWidth = 4;
		lc.Room(platformWidth, 3, false);
		lc.StepTo(x, z - y);
		lc.Room(5, 6, false);
		lc.GenerateLevel(0.7f, -1);
		dress = GetComponent<DressingSpawner>();
		door = dress.SpawnEndDoor(lc.LastCellPosition, "none", 0.075f, 5f);
		door.resetDif = false;
		CurrentLevelCounter.DIFFICULTY ++;
		dress.SpawnButthole(lc.FirstCellPosition, 0.075f, 5f);
		// Spawns start at column 6 and stop before the platform's width at the end; at width 40
		// the bat loop covers columns 6 to 33 in 10 passes, and the rune loop covers 6, 15, 24 and
		// 33.
		for(int i=6; i<lc.LevelWidth-platformWidth; i+=3) {
			dress.Spawn(dress.bat, lc.RandomPositionOnXAxis(i), true);
			dress.Spawn(dress.dropper, lc.RandomPositionOnXAxis(i) + Random.insideUnitCircle, true);
		}
		for(int i=6; i<lc.LevelWidth-platformWidth; i+=9) {
			dress.Spawn(dress.rune, lc.RandomPositionOnXAxis(i), true).GetComponent<Loot>().staysInPlace = true;
		}
		Vector2 diyingMansPosition = lc.GroundPositionOnXAxis(lc.LevelWidth - 3, 666);
		RoomDecorator deco = FindObjectOfType<RoomDecorator>();
		// The tomb holds locked head 5, or a random head when antface is set on the item spawner.
		GameObject stuffy = PlayerItemSpawner.GetLockedHead(5);
		if(PlayerItemSpawner.inst.antface) {
			stuffy = PlayerItemSpawner.RandomHead(true);
		}
		deco.SpawnHeadTomb(diyingMansPosition, stuffy);	
		
		StemHandler.Activate(1);
	}
	void Update() {
		Player p = GameControls.player;
		// Runs only when the door has a head, no cinematic is playing, and the player exists and
		// is alive.
		if(door != null && door.head != null && !GameControls.CINEMATIC && p != null && !p.life.DEAD) {
			Vector2 dp = door.transform.position;
			if(p != null) {
				float targ = p.POSITION.x;
				// Below the door the lead eases toward 6 units at rate 2; otherwise it falls back
				// toward 0 at the faster rate 12.
				if(p.POSITION.y < dp.y) {
					floorx = Mathf.Lerp(floorx, 6f, 2f * Time.deltaTime);
				} else {
					floorx = Mathf.Lerp(floorx, 0f, 12f * Time.deltaTime);					
				}
				targ += floorx;
				door.head.POSITIONTARGET = new Vector3(targ, -14f, 0f);
			}
		}
	}
}
