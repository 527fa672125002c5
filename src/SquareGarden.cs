/*
 * Generates a level from random pedestals and rooms until the chunk width reaches 100. It then
 * places the entry and exit, hangs lamps on ground positions at lampChance percent, and spawns
 * robot enemies from column 6 onward.
 */
using UnityEngine;

public class SquareGarden : MonoBehaviour {
	LevelChunks lc;
	DressingSpawner dress;
	
	public int levelsize = 100;
	public int lampChance = 10;
	// Use this for initialization
	void Start () {
		lc = GetComponent<LevelChunks>();
		
		dress = GetComponent<DressingSpawner>();
		
		int i = 0;
		int rnd = 0;
		
		while(lc.LevelWidth < 100)
		{
			i = 0;
			// rnd is 0 or 1 and i is reset on each pass, so every pass adds exactly one chunk: a
			// pedestal for 0, a room for 1. The limit is the literal 100, not levelsize.
			rnd = Random.Range(0,2);
			if(i == rnd)
			{
				lc.Pedestal();
			}
			i++;
			if(i == rnd)
			{
				lc.Room(-1,-1);
			}
			i++;
		}
		
		
		lc.GenerateLevel(.5f);
		
		dress.SpawnButthole(lc.FirstCellPosition,.075f,5);
		dress.SpawnEndDoor(lc.LastCellPosition,"none",.075f,5);
		
		foreach(Vector2 pos in lc.GroundPositions())
		{
			if(Random.Range(0,100) < lampChance)
			{
				dress.Spawn(dress.hanglamp,pos,true);
			}
		}
		
		//create friends
		for(int j=6; j < lc.LevelWidth; j++)
		{
			// Only the first successful roll spawns in each column. The walker goes on the ground,
			// and the others go at a random height in that column.
			if(Random.Range(0,100) < 10)
			{
				dress.Spawn(dress.boxbot,lc.RandomPositionOnXAxis(j),true);
			}		
			else if(Random.Range(0,100) < 10)
			{
				dress.Spawn(dress.ballerbot,lc.RandomPositionOnXAxis(j),true);
			}		
			else if(Random.Range(0,100) < 8)
			{
				dress.Spawn(dress.robotwalker,lc.GroundPositionOnXAxis(j),true);
			}		
			else if(Random.Range(0,100) < 10)
			{
				dress.Spawn(dress.shootingturret,lc.RandomPositionOnXAxis(j),true);
			}
		}
	}
		
}
