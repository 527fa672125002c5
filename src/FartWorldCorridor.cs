/*
 * Loads a prebuilt level from tiles through LevelGenHelper, places a merchant hangout at (20, 2)
 * and activates stem 1. Update draws debug crosses: yellow for air, red for ground, green for wall
 * spawn points.
 */
using UnityEngine;

public class FartWorldCorridor : MonoBehaviour {

	LevelChunks				lc;
	DressingSpawner 	loc_dressing_spawner;

	// Use this for initialization
	void Start () {
	
		lc = GetComponent<LevelChunks>();
		loc_dressing_spawner = GetComponent<DressingSpawner>();

		LevelGenHelper lgh = FindObjectOfType<LevelGenHelper>();
		lgh.LoadLevelFromTiles();

		RoomDecorator rd = FindObjectOfType<RoomDecorator>();
		rd.SpawnMerchantHangout(new Vector2(20, 2), 4);

        StemHandler.Activate(1);
		
	}

	void Update(){
		foreach(Vector2 v in lc.AirPositions()){
			GameControls.DrawCross(v, Color.yellow);
		}
		
		foreach(Vector2 v in lc.GroundPositions()){
			GameControls.DrawCross(v, Color.red);
		}
		
		foreach(Vector2 v in lc.WallPositions()){
			GameControls.DrawCross(v, Color.green);
		}
	}

}
