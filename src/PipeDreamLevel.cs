/*
 * Builds one 13x4 room holding five doors, spaced 3 units apart from x=10, each starting a new
 * game in a different world, plus an entry at (3,2).
 */
using UnityEngine;

public class PipeDreamLevel : MonoBehaviour
{
	LevelChunks lc;
	DressingSpawner dress;

	void Start () {
		lc = GetComponent<LevelChunks>();
		lc.Room(13, 4, false);
		lc.GenerateLevel(0.7f, -1);

		dress = GetComponent<DressingSpawner>();
		dress.SpawnEndDoor(new Vector2(10, 1), "Cave", 0.075f, 5f).startNewGame = true;
		dress.SpawnEndDoor(new Vector2(13, 1), "RobotLands", 0.075f, 5f).startNewGame = true;
		dress.SpawnEndDoor(new Vector2(16, 1), "DownWorld", 0.075f, 5f).startNewGame = true;
		dress.SpawnEndDoor(new Vector2(19, 1), "FartWorld", 0.075f, 5f).startNewGame = true;
		dress.SpawnEndDoor(new Vector2(22, 1), "FriendLand", 0.075f, 5f).startNewGame = true;

		dress.SpawnButthole(new Vector2(3, 2), 0.075f, 5f);
	}
}
