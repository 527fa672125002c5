/*
 * Builds one room 40 wide and 21 down from a point stepped back by its width, and remembers the
 * first cell. While the e key is held, it keeps moving the player to that cell with motion stopped
 * and flicker alpha at 1.
 */
using UnityEngine;

public class SnakeLair : MonoBehaviour {
	LevelChunks lc;
	public float wonkiness = 1.0f;
	DressingSpawner dress;
	Vector2 spawnpos;
	// Use this for initialization
	void Start () {
		lc = GetComponent<LevelChunks>();
		int xlength = 40;
		int ylength = 21;
		lc.StepBack(xlength);
		lc.RoomDownImmediate(xlength,ylength);
		
		lc.GenerateLevel(wonkiness);
		
		dress = GetComponent<DressingSpawner>();
		spawnpos = lc.FirstCellPosition;
	}
	
	void FadeMusic(){
		
	}
	
	void Update()
	{
		if(Input.GetKey("e"))
		{
			Player player = GameControls.player;
			player.POSITION = spawnpos;
			player.plat.VELOCITY = Vector2.zero;
			player.scon.flicker.alpha = 1;
		}
	}
}
