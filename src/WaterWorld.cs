/*
 * Builds and generates a one-room level from this object's LevelChunks.
 */
using UnityEngine;

public class WaterWorld : MonoBehaviour
{
	LevelChunks lc;
	DressingSpawner dress;

	int levelheight = 24;
	

	void Start()
	{
		lc = GetComponent<LevelChunks>();
		dress = GetComponent<DressingSpawner>();
		
		lc.Room(-1, -1, false);
		
		lc.GenerateLevel(1, 1);
	}
	
	/// <summary>
	/// With levelheight 24 and h 3, this is Random.Range(-9, 9), an int from -9 to 8.
	/// </summary>
	int RANDY(int h = 3) {
		int r = levelheight / 2;
		return Random.Range(-r + h, r - h);
	}
}
