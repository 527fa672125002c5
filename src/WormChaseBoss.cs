/*
 * Lays out levelsize random chunks and generates the level. It places a chest with even odds at
 * every tenth column, away from the edges, then puts the butthole at the first cell and the end
 * door at the last.
 */
using UnityEngine;

public class WormChaseBoss : MonoBehaviour {
	
	LevelChunks lc;
	DressingSpawner dress;
	
	public int levelsize = 40;
	
	void Start()
	{
		lc = GetComponent<LevelChunks>();
		dress = GetComponent<DressingSpawner>();
		
		int a = 0, b = 0;
		// b is 0–4 and a steps through 0–4, so exactly one of the five chunk calls fires on each
		// pass.
		for(int i = 0; i < levelsize; i ++)
		{
			a = 0;
			b = Random.Range(0, 5);
			
			if (a == b)
			{
				lc.Corridor(-1, false);
			}
			a ++;
			
			if (a == b) lc.Donut(0, 0);
			a ++;
			
			if (a == b) lc.Downut();
			a ++;
			
			if (a == b)
			{
				lc.Room(-1, -1, false);
			}
			a ++;
			
			if (a == b)
			{
				lc.Dipp(-1, -1);
			}
			a ++;
		}
		
		lc.GenerateLevel(0.7f, 1);
		
		// Starting at 10 and stopping 10 short of LevelWidth leaves both ends free of chests.
		for(int i = 10; i < lc.LevelWidth - 10; i += 10)
		{
			if (Random.Range(0, 100) < 50)
			dress.Spawn(dress.chest, lc.GroundPositionOnXAxis(i));
		}
		
		dress.SpawnEndDoor(lc.LastCellPosition, "none", 0.075f, 5);
		dress.SpawnButthole(lc.FirstCellPosition, 0.075f, 5);
	}
	
	void Update(){
		
	}
}
