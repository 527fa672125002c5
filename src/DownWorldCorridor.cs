/*
 * Builds a short descent level with a merchant. It makes two runs of randomly sized drops
 * separated by a room, then a final room and the entry and exit doorways. The merchant hangout is
 * placed 4 units right of the walker position taken just before the middle room.
 */
using UnityEngine;

public class DownWorldCorridor : MonoBehaviour {

	private LevelChunks lc;
	private DressingSpawner dress;
	
	void Start() {
		lc = GetComponent<LevelChunks>();
		dress = GetComponent<DressingSpawner>();
		int s = 1;
		// The first drop's side is picked at random, and after each drop it flips with a 50%
		// chance.
		if(Random.Range(0,100) < 50) {
			s = -1;
		}
		for(int i=0; i<4; i++) {
			lc.ThickFall(s, Random.Range(2, 10), Random.Range(3, 6), false);
			// Each drop is followed by a random sideways step from -2 to 2.
			lc.Step(Random.Range(-2, 3), 0);
			if(Random.Range(0, 100) < 50) {
				s *= -1;
			}
		}
		Vector2 merchantPosition = lc.CurrentWalkerPosition() + Vector2.right * 4f;
		lc.Room(9, Random.Range(2, 6), false);
		lc.Step(-18, 0);
		// The second run always starts toward side -1.
		s = -1;
		for(int i=0; i<5; i++) {
			lc.ThickFall(s, Random.Range(2, 10), Random.Range(3, 6), false);
			lc.Step(Random.Range(-2, 3), 0);
			if(Random.Range(0, 100) < 50) {
				s *= -1;
			}
		}
		lc.Room(Random.Range(2, 5), Random.Range(3, 6), false);
		lc.GenerateLevel(0.75f);
		
		dress.SpawnButthole(lc.FirstCellPosition, 0.075f, 5f);
		dress.SpawnEndDoor(lc.LastCellPosition, "none", 0.075f, 5f);
		
		RoomDecorator rd = FindObjectOfType<RoomDecorator>();
		rd.SpawnMerchantHangout(merchantPosition, 4, false);
	}
}
