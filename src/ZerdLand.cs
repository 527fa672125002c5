/*
 * Adds pedestals or rooms at even odds until LevelWidth reaches 100, then generates the level and
 * places the butthole and end door. From column 6 on, each column may get a ghost or a ballerbot.
 */
using UnityEngine;

public class ZerdLand : MonoBehaviour {
	
	LevelChunks lc;
	DressingSpawner dress;
	public int levelsize = 100;
	public int lampChance = 10;
	
	void Start()
	{
		lc = GetComponent<LevelChunks>();
		dress = GetComponent<DressingSpawner>();
		
		int a = 0, b = 0;
		while(lc.LevelWidth < 100)
		{
			a = 0;
			// b is 0 or 1, so each pass adds exactly one pedestal or room.
			b = Random.Range(0, 2);
			
			if (a == b) lc.Pedestal();
			a ++;
			
			if (a == b) lc.Room(-1, -1, false);
			a ++;
		}
		
		lc.GenerateLevel(0.5f, 1);
		
		dress.SpawnButthole(lc.FirstCellPosition, 0.075f, 5);
		
		dress.SpawnEndDoor(lc.LastCellPosition, "none", 0.075f, 5);
		
		for(int i = 6; i < lc.LevelWidth; i ++)
		{
			if (Random.Range(0, 100) < 10)
			{
				dress.Spawn(dress.ghost, lc.RandomPositionOnXAxis(i));
			}
			else if (Random.Range(0, 100) < 10)
			{
				dress.Spawn(dress.ballerbot, lc.RandomPositionOnXAxis(i));
			}
		}
	}
	
}
