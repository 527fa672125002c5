/*
 * Builds a short corridor with one stepped room, a recorded merchant spot, five flat rooms and a
 * final stepped room. It places the entrance at the first cell and the merchant hangout at the
 * recorded spot. Ambience plays; after more than one retry, stem 1 also plays and the merchant
 * listens to it.
 */
using UnityEngine;

public class DeathMerchantLevel : MonoBehaviour {

	LevelChunks			lc;
	DressingSpawner loc_dressing_spawner;
	CameraBrain			cam;
	Vector2				merchpos;
	bool wasalive;

	// Use this for initialization
	void Start () {
	
		cam = FindObjectOfType<CameraBrain>();
		lc = GetComponent<LevelChunks>();
		loc_dressing_spawner = GetComponent<DressingSpawner>();

		//Build a corridor

		for(int i = 0; i < 1; i ++){
			lc.Step (0, Random.Range(-2, 2));
			lc.Room(2, Random.Range(2,4), false);
		} 

		merchpos = lc.CurrentWalkerPosition();

		for(int i = 0; i < 5; i ++){
			lc.Room(2, Random.Range(2,4), false);
		}

		for(int i = 0; i < 1; i ++){
			lc.Step (0, Random.Range(-2, 2));
			lc.Room(2, Random.Range(2,4), false);
		}


		//Set up walking the player down the corridor
		lc.GenerateLevel(0.75f);

		//Put the butthole up the top
		loc_dressing_spawner.SpawnButthole(lc.FirstCellPosition, 0.075f, 5);

		// resetDif is set false on this exit door only.
		loc_dressing_spawner.SpawnEndDoor(lc.LastCellPosition, "none", 0.075f, 5).resetDif = false;

		RoomDecorator rd = FindObjectOfType<RoomDecorator>();
		rd.SpawnMerchantHangout(merchpos, 3, true);

        StemHandler.Nothing();
        StemHandler.Ambience(true);

        if (StateSaver.RETRIES > 1) {
                StemHandler.Activate(1);
                FindObjectOfType<Merchant>().ListenToMusic();
        }
	}

	/// <summary>
	/// wasalive becomes true on the first frame the player is not wrecked. After that, a wreck no
	/// longer moves the camera. A player who is wrecked from the start keeps the camera on the
	/// merchant.
	/// </summary>
	void Update(){
		if(GameControls.player.WRECKED){
			if(!wasalive){
				cam.SetTarget(merchpos);
			}
		}else{
			wasalive = true;
		}
	}

}
