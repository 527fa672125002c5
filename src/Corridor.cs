using UnityEngine;

/// <summary>
/// Builds a fixed corridor stage with a merchant hangout partway along, then marks it as level
/// index 1.
/// </summary>
public class Corridor : MonoBehaviour {

	LevelChunks			lc;
	DressingSpawner loc_dressing_spawner;

	public GameObject   glyph_prefab;
	public GameObject   introPrefab;

	// Use this for initialization
	void Start () {
	
		lc = GetComponent<LevelChunks>();
		loc_dressing_spawner = GetComponent<DressingSpawner>();

		//Build a corridor

		for(int i = 0; i < 4; i ++){
			// Random.Range with ints excludes the upper bound, so each step shifts by -2 to 1 and
			// each room is 2 wide and 2 or 3 tall.
			lc.Step (0, Random.Range(-2, 2));
			lc.Room(2, Random.Range(2,4), false);
		}

		// Captured after the first four rooms, so the merchant sits at the end of the first jagged
		// stretch.
		Vector2 merchant_level_pos = lc.CurrentWalkerPosition();

		for(int i = 0; i < 7; i ++){
			lc.Room(2, Random.Range(2,4), false);
		}

		for(int i = 0; i < 4; i ++){
			lc.Step (0, Random.Range(-2, 2));
			lc.Room(2, Random.Range(2,4), false);
		}


		//Set up walking the player down the corridor
		lc.GenerateLevel(0.75f);

		//Put the butthole up the top
		loc_dressing_spawner.SpawnButthole(lc.FirstCellPosition, 0.075f, 5);

		loc_dressing_spawner.SpawnEndDoor(lc.LastCellPosition, "none", 0.075f, 5);

		RoomDecorator rd = FindObjectOfType<RoomDecorator>();
		rd.SpawnMerchantHangout(merchant_level_pos, 4, false);

		//Level index
		StateSaver.SetLevelIndex(1);
	}
}
