/*
 * Sets up a small room with the player, one random head, gun and backpack, snakes, a special snake
 * leading to DownSally, and two slugs. Each frame, Update maps key presses to level loads.
 */
using UnityEngine;

public class LevelLoaderLevel : MonoBehaviour
{
	LevelChunks lc;
	DressingSpawner dress;

	void Start ()
	{
		lc = GetComponent<LevelChunks>();
		lc.Room(15, 8, false);
		lc.Room(3, 4, false);
		lc.GenerateLevel(1f, 1);
		dress = GetComponent<DressingSpawner>();

		GameControls.player.transform.position = new Vector3(10, 3f);

		// The three items sit 2 units apart to the right of the player's spawn at x=10.
		dress.Spawn(PlayerItemSpawner.RandomHead(true, false), new Vector2(13, 3f), true);
		dress.Spawn(PlayerItemSpawner.RandomGun(true, false), new Vector2(15, 3f), true);
		dress.Spawn(PlayerItemSpawner.RandomBackpack(true, false, false), new Vector2(17, 3f), true);

		LevelGenHelper g = FindObjectOfType<LevelGenHelper>();
		g.SpawnSnakes(5f);
		// This snake shares its spot at (10,1) with the first slug.
		g.SpawnSpecialSnake(Vector2.right * 10f + Vector2.up * 1, "DownSally", Vector2.down).alwaysAllow = true;
		dress.Spawn(dress.slug, Vector2.right * 10f + Vector2.up * 1, true);
		dress.Spawn(dress.slug, Vector2.right * 12f + Vector2.up * 8, true);
	}

	void Update ()
	{

		// Holding Tab makes keys 1-4 load boss levels, and holding Z makes them load corridors.
		// With neither held, keys 1-4 start a new game in the matching world. Tab wins if both are
		// held.
		if (Input.GetKey(KeyCode.Tab)) {
			if (Input.GetKeyDown(KeyCode.Alpha1)) CurrentLevelCounter.LoadSpecialLevel("CaveBoss");
			if (Input.GetKeyDown(KeyCode.Alpha2)) CurrentLevelCounter.LoadSpecialLevel("RobotBoss");
			if (Input.GetKeyDown(KeyCode.Alpha3)) CurrentLevelCounter.LoadSpecialLevel("DownWorldBoss");
			if (Input.GetKeyDown(KeyCode.Alpha4)) CurrentLevelCounter.LoadSpecialLevel("DeathBoss");
		} else if (Input.GetKey(KeyCode.Z)) {
			if (Input.GetKeyDown(KeyCode.Alpha1)) CurrentLevelCounter.LoadSpecialLevel("CaveCorridor");
			if (Input.GetKeyDown(KeyCode.Alpha2)) CurrentLevelCounter.LoadSpecialLevel("RobotCorridor");
			if (Input.GetKeyDown(KeyCode.Alpha3)) CurrentLevelCounter.LoadSpecialLevel("DownWorldCorridor");
			if (Input.GetKeyDown(KeyCode.Alpha4)) CurrentLevelCounter.LoadSpecialLevel("FartWorldCorridor");
		} else {
			if (Input.GetKeyDown(KeyCode.Alpha1)) LoadWorld("Cave");
			if (Input.GetKeyDown(KeyCode.Alpha2)) LoadWorld("RobotLands");
			if (Input.GetKeyDown(KeyCode.Alpha3)) LoadWorld("DownWorld");
			if (Input.GetKeyDown(KeyCode.Alpha4)) LoadWorld("FartWorld");
		}

		// These keys are checked outside the modifier branches, so they load their levels whether
		// or not Tab or Z is held.
		if (Input.GetKeyDown(KeyCode.Alpha5)) CurrentLevelCounter.LoadSpecialLevel("IntroSally");
		if (Input.GetKeyDown(KeyCode.Alpha6)) CurrentLevelCounter.LoadSpecialLevel("CaveSally");
		if (Input.GetKeyDown(KeyCode.Alpha7)) CurrentLevelCounter.LoadSpecialLevel("RobotSally");
		if (Input.GetKeyDown(KeyCode.Alpha8)) CurrentLevelCounter.LoadSpecialLevel("DownSally");
		if (Input.GetKeyDown(KeyCode.C)) CurrentLevelCounter.LoadSpecialLevel("SpaceSally");

		if (Input.GetKeyDown(KeyCode.Q)) CurrentLevelCounter.LoadSpecialLevel("ItemRoom");

		if (Input.GetKeyDown(KeyCode.F5)) CurrentLevelCounter.LoadSpecialLevel("LogoScene");
	}

	/// <summary>
	/// Starts a fresh game in world s instead of loading a single special level.
	/// </summary>
	void LoadWorld(string s) {
		CurrentLevelCounter.StartNewGame(s, true);
	}
}
