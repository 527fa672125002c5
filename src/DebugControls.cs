/*
 * Provides debug keyboard shortcuts that work only while GameControls.DEBUGGING is set. The keys
 * hurt the player, skip or restart the level, spawn items and pickups, zoom the camera, wipe the
 * save and toggle god mode. One instance is kept in a static field, and CHEATING reads its cheated
 * flag, returning false when no instance exists.
 */
using UnityEngine;

public class DebugControls : MonoBehaviour
{
	static DebugControls inst = null;



	public GameObject smallSallyPrefab;


	CameraBrain cam;



	public static bool controllingSally;
	public static bool buddhaMode;
	public static bool debugGodMode;


	DieOffscreen dos;



	bool cheated;

	public static bool CHEATING
	{
		get
		{
			if (inst == null)
			{
				return false;
			}
			return inst.cheated;
		}
	}

	/// <summary>
	/// The first instance to start becomes the static instance. A later one destroys only this
	/// component, not its GameObject.
	/// </summary>
	void Start()
	{
		if (inst == null)
		{
			inst = this;
		}
		else
		{
			Destroy(this);
		}
		cam = FindObjectOfType<CameraBrain>();
	}
	void Update()
	{
		if (GameControls.DEBUGGING)
		{
			if (Input.GetKeyDown("n"))
			{
				StateSaver.AddKill(null, 1);
			}
			if (Input.GetKeyDown("m"))
			{
				LeaderboardHandler.UploadScore(StateSaver.SCORE_INT);
			}
			if (Input.GetKeyDown("e"))
			{
				SkipLevel();
			}
			if (Input.GetKeyDown("k"))
			{
				GameControls.player.Hurt(Vector2.right);
			}

			if (Input.GetKeyDown("b"))
			{
				SpawnGoodies();
			}

			if (Input.GetKeyDown("r"))
			{
				GameControls.god.RestartLevel();
			}
			// Replaces the player's gear. Each equipped head, gun or backpack is detached and
			// destroyed, then one random item of each kind is spawned at the player with its
			// pickupCD stopped.
			if (Input.GetKeyDown("o"))
			{
				Player p = GameControls.player;
				if (p.HASHEAD)
				{
					PlayerHead h = p.head;
					p.LoseHead();
					Destroy(h.gameObject);
				}

				if (p.HASGUN)
				{
					Gun g = p.gun;
					p.LoseGun();
					Destroy(g.gameObject);
				}
				if (p.HASBACKPACK)
				{
					Backpack b = p.backpack;
					p.LoseBackpack();
					Destroy(b.gameObject);
				}


				PlayerItemSpawner.Spawn(GameControls.player.POSITION, PlayerItemSpawner.RandomBackpack(false, false, false), true).GetComponent<CarryItem>().pickupCD.Stop();
				PlayerItemSpawner.Spawn(GameControls.player.POSITION, PlayerItemSpawner.RandomGun(false, false), true).GetComponent<CarryItem>().pickupCD.Stop();
				PlayerItemSpawner.Spawn(GameControls.player.POSITION, PlayerItemSpawner.RandomHead(false, false), true).GetComponent<CarryItem>().pickupCD.Stop();
			}
			if (Input.GetKeyDown("p"))
			{
				PlayerItemSpawner.AllBackpacks(GameControls.player.POSITION + Vector2.up * 2f);
				PlayerItemSpawner.AllGuns(GameControls.player.POSITION + Vector2.up * 1f);
				PlayerItemSpawner.AllHeads(GameControls.player.POSITION);
			}

			if (Input.GetKeyDown("q"))
			{
				// Random.Range with ints excludes the upper bound, so bubble types 13 through 17
				// are chosen.
				ParticleBank.SPAWN.SpeechBubble(GameControls.player.scon, (SpeechSubjectBubble.SpeechBubbleType)Random.Range(13, 18));
			}

			// GetKey fires every frame the key is held, and zoom moves 4 per second from the
			// current zoom target; holding for 0.5 s changes it by 2.
			if (Input.GetKey("1"))
			{
				cam.SetZoom(cam.ZOOMTARGET + Time.deltaTime * 4f);
			}
			if (Input.GetKey("2"))
			{
				cam.SetZoom(cam.ZOOMTARGET - Time.deltaTime * 4f);
			}
			// The save is wiped before LevelLoader is loaded, so the load happens on the wiped
			// state.
			if (Input.GetKeyDown("9"))
			{
				StateSaver.WipeGame();
				GameControls.god.LoadLevel("LevelLoader");
			}
			if (Input.GetKeyDown("j"))
			{
				GameControls.godmode = !GameControls.godmode;
				debugGodMode = GameControls.godmode;
			}
		}
	}

	/// <summary>
	/// Drops pickups at a point jittered by up to 0.05 units around the player. A heart appears
	/// only if the player has a head and ammo only if they hold a gun, while a rune is always
	/// spawned through the scene's DressingSpawner.
	/// </summary>
	void SpawnGoodies()
	{
		Vector2 pos = GameControls.player.POSITION + (Vector2)Random.insideUnitCircle * 0.05f;

		// hearts
		DressingSpawner ps = FindObjectOfType<DressingSpawner>();
		if (GameControls.player.HASHEAD)
		{
			DressingSpawner.Heart(pos);
		}
		if (GameControls.player.HASGUN)
		{
			DressingSpawner.Ammo(pos, 1);
		}
		ps.Spawn(ps.rune, pos, true);
	}

	void HurtPlayer()
	{
		if (GameControls.player != null)
		{
			GameControls.player.Hurt(Vector2.right);
		}
		else
		{
			print("no player in scene");
		}
	}

	/// <summary>
	/// Moves the player onto a doorway that allows entry. With several such doorways the loop keeps
	/// overwriting the position, so the last one in the array wins.
	/// </summary>
	void SkipLevel()
	{
		// forces player to access the next elevator
		WorldSnakeDoorway[] b = FindObjectsOfType<WorldSnakeDoorway>();
		for (int i = 0; i < b.Length; ++i)
		{
			if (b[i].allowEntry)
			{
				GameControls.player.POSITION = b[i].transform.position;
			}
		}
		print("no doorway found.");
	}
}
