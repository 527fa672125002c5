/*
 * Builds the scene the player falls into after dying: a tall drop room, then a loot room sized to
 * the guns and backpacks listed by PlayerItemSpawner.inst, each set on an altar or rack. Start
 * also resets run state (quickstart flag, start items, rune count, level index 0), drops the
 * player at the first cell, and places a doorway with startNewGame set. Update does two things. It
 * keeps the rack holding the ankh backpack stocked. Until the player first lands, it pins the
 * camera beside Death, then starts a random music stem and hands the camera back.
 */
using UnityEngine;

public class DeadLand : MonoBehaviour {

	public GameObject gunAltar_prefab;
    public GameObject bprack_prefab;

	LevelChunks			lc;
	DressingSpawner loc_dressing_spawner;
	Vector2				spawnpos;
	public float		wonkiness = 1;
	CameraBrain			cambrain;
	Death				death;
	BackpackRack		ankhrack;
	bool				loadedMusic;

	// Use this for initialization
	void Start () {

		death = FindObjectOfType<Death>();

		lc = GetComponent<LevelChunks>();

		int _w = 14;
		int _h = 21;

		int guns = PlayerItemSpawner.inst.guns.Count;
		int backpacks = PlayerItemSpawner.inst.backpacks.Count;

		//Build the death scene
		lc.StepBack(6);
		lc.StepDown(1);
		lc.RoomDownImmediate(_w, _h);

		//Room for the loot
		int _r = Mathf.CeilToInt((guns + backpacks) * 1.5f) + 6;

		// The loot room's width grows with the item count, since each item takes 3 units of x
		// spacing. For example, 2 guns and 1 backpack give ceil(4.5) + 6 = 11.
		lc.Room(_r, 5);

		// Captured before GenerateLevel so that the door can be placed 2 units left of the loot
		// room's end, at a fixed y of -20.
		Vector2 snake_pos = lc.CurrentWalkerPosition();

		lc.GenerateLevel(0.7f);

		loc_dressing_spawner = GetComponent<DressingSpawner>();

		SpawnSnake("Cave", new Vector2(snake_pos.x - 2, -20));

		spawnpos = lc.FirstCellPosition;

		// Loot starts at a fixed world position and moves 3 units right per item. Each item is
		// spawned at the same point as its altar or rack, then linked to it.
		Vector2 loot_position = new Vector2(30, -19);

		foreach(GameObject g in PlayerItemSpawner.inst.guns){
			GunAltar ga = (Instantiate(loc_dressing_spawner.gunAltar, loot_position, Quaternion.identity) as GameObject).GetComponent<GunAltar>();
			ga.gun =  PlayerItemSpawner.Spawn(loot_position, g).GetComponent<Gun>();
			loot_position.x += 3;
		}

		// Adds an extra 2-unit gap between the gun row and the backpack row.
		loot_position.x += 2;

		foreach(GameObject g in PlayerItemSpawner.inst.backpacks){
			BackpackRack b = (Instantiate(bprack_prefab, loot_position, Quaternion.identity) as GameObject).GetComponent<BackpackRack>();
			b.carriedItem =  PlayerItemSpawner.Spawn(loot_position, g).GetComponent<CarryItem>();
			loot_position.x += 3;
		}

		DropPlayer();
		ES2.Save<bool>(false, "quickstart");

        GameControls.god.canpause = true;

		cambrain = FindObjectOfType<CameraBrain>();

        StemHandler.Nothing();
        StemHandler.SetVolumes(0);

        DebugControls.controllingSally = false;

        PlayerItemSpawner.ResetStartItems();

        StateSaver.SetLevelIndex(0);
    }

	void SpawnSnake(string level, Vector2 pos){
		WorldSnakeDoorway d = loc_dressing_spawner.SpawnEndDoor(pos, level);
		d.startNewGame = true;
	}

	void Update(){
		// The search repeats every frame until a rack is found. It keeps the first rack whose
		// item's Backpack is of type ankh.
		if(ankhrack == null){
			BackpackRack[] brs = FindObjectsOfType<BackpackRack>();
			for(int i = 0; i < brs.Length; i ++){
				if(brs[i].HASITEM){
					if(brs[i].ITEM.GetComponent<Backpack>().mType == Backpack.Type.ankh){
						ankhrack = brs[i];
						break;
					}
				}
			}
		}

		// Runs when the tracked rack's item becomes null, meaning the ankh was taken. It spawns a
		// locked backpack at the carry position with 3 small explosions and 6 blood particles. The
		// new item is non-null, so this fires once per removal.
		if(ankhrack != null && ankhrack.ITEM == null){
            Vector2 ank_pos = ankhrack.CARRYPOS;
			ankhrack.SetCarriedItem(loc_dressing_spawner.Spawn (PlayerItemSpawner.GetLockedBackpack(5), ank_pos).GetComponent<CarryItem>());

			for(int i = 0;i < 3; i ++){
				DPrtcls.Spawn(DPrtcls.Type.smallexplosion, ank_pos, Color.white * 0.5f, Vector2.zero);
			}

			for(int i = 0; i < 6; i ++){
				DPrtcls.Spawn(DPrtcls.Type.blood, ank_pos, Color.white * 0.5f, Random.insideUnitCircle);
			}

		}

		// Random.Range(1, 3) on ints yields 1 or 2. The same number picks the stem and is passed
		// to DeathGrammo so both play the same track.
		if(!loadedMusic){
			if(GameControls.player.plat.grounded){
				StemHandler.Nothing();
				StemHandler.RewindMusic();
				int randomtouse = Random.Range(1, 3);
				StemHandler.Activate(randomtouse);

				StemHandler.SetVolumes(1);

				DeathGrammo dg = FindObjectOfType<DeathGrammo>();

				if(dg != null) {
					dg.ListenTo(randomtouse);
				}

				loadedMusic = true;

				print("player hit ground in deadland");
				if(!cambrain.activated){
					cambrain.activated = true;
					cambrain.SetTarget(GameControls.player.POSITION);
				}
			}else{
				// While the player is still falling, the camera brain is switched off and the view
				// is held 3 left and 2 up of Death.
				cambrain.activated = false;
				Vector2 cpos = death.transform.position;
				CAM.SET(cpos + Vector2.left * 3 + Vector2.up * 2);
			}
		}

	}
	
	/// <summary>
	/// spawnpos is the first cell of the generated level. The rune count is cleared along with the
	/// drop.
	/// </summary>
	void DropPlayer(){
		GameControls.DropPlayer(spawnpos, true, true);
		StateSaver.RUNECOUNT = 0;
	}

}
