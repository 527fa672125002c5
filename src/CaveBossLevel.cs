/*
 * Sets up the cave boss arena: one room with a corner kept free of enemies, entry and exit doors,
 * and one boss per game difficulty level plus the same number of goblins, bats and droppers. Each
 * boss's death event runs OnBossDeath, which removes the dead boss. As the boss count drops, it
 * feeds extra enemy types to the EnemySpawnBrain and slows time. When no bosses remain, it sets
 * bossesDead, which Update uses to let the player through the exit door.
 */
using UnityEngine;
using System.Collections.Generic;

public class CaveBossLevel : MonoBehaviour {
	LevelChunks lc;
	DressingSpawner dress;

	public int height = 8;
	public int width = 10;

	public GameObject bossprefab;

	public List<CaveBoss> bosses = new List<CaveBoss> ();

	bool bossesDead;

	WorldSnakeDoorway door;
	SoundEffectsBank sfx;

	void Start () {

		StateSaver.SetLevelIndex (120);

		sfx = gameObject.AddComponent<SoundEffectsBank> ();

		lc = GetComponent<LevelChunks> ();
		dress = GetComponent<DressingSpawner> ();

		lc.Room (width, height, false);
		// Marks columns 0 to 2 of rows height, height - 1 and height - 2 (8, 7 and 6 with the
		// default height) as enemy-free, around where the entry is spawned at height - 1.
		for (int i = 0; i<3; i++) {
			for (int j = 0; j<3; j++) {
				lc.EnemyFree (j, height - i);
			}
		}

		lc.GenerateLevel (0.75f, 1);
	
		door = dress.SpawnEndDoor (lc.LastCellPosition, "none", 0.075f, 5f);
		dress.SpawnButthole (Vector2.up * (height - 1), 0.075f, 5f);

		// Rebuilt here so that only bosses spawned in this Start are tracked.
		bosses = new List<CaveBoss> ();

		int diff = StateSaver.GAMEDIFFICULTY;

		// A difficulty of 3 gives three bosses and three each of goblins, bats and droppers.
		for (int i = 0; i < diff; i++) {
			if (bossprefab == null) { print ("boss null"); }
			if (lc == null) { print ("lc null"); }
			if (dress == null) { print ("dress null"); }

			GameObject g = dress.Spawn (bossprefab, lc.RandomAirPosition (false), true);
			if (g == null) {
				print ("g null");
			} else {
				if (g.GetComponent<CaveBoss> () == null) {
					print ("g.getcomponent null");
				} else {
					bosses.Add (g.GetComponent<CaveBoss> ());
				}
			}
		}
			
		for (int i = 0; i < diff; i++) {
			dress.Spawn (dress.goblin, lc.RandomGroundPosition (false), true);
		}

		for (int i = 0; i < diff; i++) {
			dress.Spawn (dress.bat, lc.RandomAirPosition (false), true);
		}

		for (int i = 0; i < diff; i++) {
			dress.Spawn (dress.dropper, lc.RandomAirPosition (false), true);
		}

		// Subscribed only after all bosses exist, because OnBossDeath finds the dead boss by
		// checking DEAD rather than being told which one died.
		foreach (CaveBoss b in bosses) {
			b.enemy.life.OnDeath += OnBossDeath;
		}

		StemHandler.Nothing (-1);
		StemHandler.Activate (1);

	}
	
	void Update () {
		// Re-evaluated every frame, so entry is refused again while the player is WRECKED, even
		// after the bosses are dead.
		if (bossesDead && !GameControls.player.WRECKED) {
			door.allowEntry = true;
		} else {
			door.allowEntry = false;
		}
	}

	void OnBossDeath() {

		// Removes only the first dead boss found, then breaks. With three bosses, the first death
		// leaves 2 (bats and goblins added, time 0.75). The second leaves 1 (droppers and
		// devilballs added, time 0.5), and the last calls LastBossDead.
		for (int i = 0; i < bosses.Count; i++) {
			if (bosses [i].enemy.life.DEAD) {

				bosses.RemoveAt (i);
				EnemySpawnBrain sp = FindObjectOfType<EnemySpawnBrain> ();

				if (bosses.Count == 2) {
					sp.airborn.Add (DressingSpawner.PLEASE.bat);
					sp.grounded.Add (DressingSpawner.PLEASE.goblin);
					Time.timeScale = 0.75f;
				}

				if (bosses.Count == 1) {
					sp.airborn.Add (DressingSpawner.PLEASE.dropper);
					sp.grounded.Add (DressingSpawner.PLEASE.devilball);
					Time.timeScale = 0.5f;
				}

				if (bosses.Count == 0) {
					LastBossDead ();
				}
				break;
			}
		}

		if (bosses.Count == 0) {
			bossesDead = true;
			StemHandler.BossDeath ();
		}

	}

	void LastBossDead () {
		// Queues Hurt on every EnemyBrain after a random 0.1 to 0.5 second delay, then empties the
		// spawn lists so no further reinforcements come.
		EnemyBrain[] breg = FindObjectsOfType<EnemyBrain> ();
		for (int i = 0; i < breg.Length; i++) {
			breg [i].Invoke ("Hurt", Random.Range (0.1f, 0.5f));
		}
		EnemySpawnBrain spa = FindObjectOfType<EnemySpawnBrain> ();
		spa.airborn.Clear ();
		spa.grounded.Clear ();

		sfx.BossDefeated ();

		Time.timeScale = 0.001f;

	}
		
}
