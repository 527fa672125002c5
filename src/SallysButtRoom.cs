/*
 * Builds a single room and puts the end door at the last cell, with the entry hole ydist-1 units
 * above it. It adds five ghosts in the air and switches every FlickeringColor in the scene to the
 * poop colour.
 */
using UnityEngine;

public class SallysButtRoom : MonoBehaviour {
	public PlayerHead headInScene;
	LevelChunks lc;
	DressingSpawner dress;
	
	// Use this for initialization
	void Start () {
		lc = GetComponent<LevelChunks>();
		int ydist = 8;
		lc.Step(-2,0);
		lc.Room(8,ydist,false);
		lc.GenerateLevel(.7f);
		
		dress = GetComponent<DressingSpawner>();
		dress.SpawnEndDoor(lc.LastCellPosition,"none",.075f,5);
		dress.SpawnButthole(lc.LastCellPosition + new Vector2(0,ydist-1),.075f,5);
		
		for(int i=0; i < 5; i++)
		{
			dress.Spawn(dress.ghost,lc.RandomAirPosition(),true);
		}
		
		
		FlickeringColor[] bgss = FindObjectsOfType(typeof(FlickeringColor)) as FlickeringColor[];
		
		foreach(FlickeringColor go in bgss)
		{
			go.myColor = FlickeringColor.GameColors.poop;	
		}
	}
	
	
}
