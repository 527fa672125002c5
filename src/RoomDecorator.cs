/*
 * Decorates a generated room once its layout is known. Decorate stores the WalkerGenerator and
 * schedules Doshit. Doshit either places start items (when showcasing, or once via a quickstart
 * flag) or fills missing head, gun and backpack slots, then adds level- and difficulty-specific
 * locked-item altars and a chance of a chest. Positions come from GroundPosition, which draws from
 * the generator's ground list, can require open headroom and can consume the spot.
 * SpawnMerchantHangout lays out a row of SellAltars and resets the flags SpawnSellAltar reads to
 * vary its heart, ammo and unlock offers.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomDecorator : MonoBehaviour {

	public bool bossRoom;
	WalkerGenerator g;

	/// <summary>
	/// Set once an altar in the current hangout receives a locked unlock item, so later altars skip
	/// the unlock branches; SpawnMerchantHangout clears it.
	/// </summary>
	bool spawnedUnlock = false;
	/// <summary>
	/// gotammo and gotheart steer "random" sell altars: with both true only backpack, gun or head
	/// can roll, and with one true the other consumable is forced.
	/// </summary>
	bool gotammo = false;
	bool gotheart = false;

	public bool shouldDecorate = true;
	/// <summary>
	/// Both flags start true, so "random" altars spawned before any hangout only roll backpack, gun
	/// or head.
	/// </summary>
	void Start() {
		gotammo = true;
		gotheart = true;
	}

	/// <summary>
	/// g must be set before Doshit runs, because GroundPosition reads its lists. Invoke defers the
	/// work by 0.025 s, so it runs after this call returns.
	/// </summary>
	public void Decorate(WalkerGenerator g) {
		this.g = g;
		Invoke("Doshit", .025f);
	}
	void Doshit() {
		if (bossRoom) {
			return;
		}
		// The quickstart flag is cleared right after it is read, so it applies to one room only;
		// head, gun and backpack are false, so the negations request all three items.
		if (GameSettings.SHOWCASING || ES2.Exists("quickstart") && ES2.Load<bool>("quickstart")) {
			bool head = false;
			bool gun = false;
			bool backpack = false;
			ES2.Save(false, "quickstart");
			SpawnStartItems(!head, !gun, !backpack);
		} else {
			if (!shouldDecorate && !CurrentLevelCounter.LevelContains("intro")) {
				return;
			}
			DressingSpawner spawner = GetComponent<DressingSpawner>();

			Player p = GameControls.player;
			// A true result means at least one empty slot was filled, which suppresses the
			// locked-item altars below.
			bool spawnedLockedWeapon = SpawnRandomStartItems();

			// Each locked item is tied to one level and an exact difficulty; for example, the cave
			// shotgun altar only appears at difficulty 2 while that gun is still locked.
			int dif = CurrentLevelCounter.DIFFICULTY;
			if (!spawnedLockedWeapon) {
				if (CurrentLevelCounter.IsLevel("cave")) {
					if (PlayerItemSpawner.GunIsLocked("shotgun") && dif == 2) {
						SpawnGunAltar(GroundPosition(true), PlayerItemSpawner.GetLockedGun(1));
						spawnedLockedWeapon = true;
					}
					if (PlayerItemSpawner.HeadIsLocked(PlayerHead.HeadType.brick) && dif == 3) {
						SpawnHeadTomb(GroundPosition(true), PlayerItemSpawner.GetLockedHead(2));
						spawnedLockedWeapon = true;
					}
				}
				if (CurrentLevelCounter.IsLevel("robotlands")) {
					if (PlayerItemSpawner.BackpackIsLocked(Backpack.Type.explosion) && dif == 1) {
						SpawnBackPackRack(GroundPosition(true), PlayerItemSpawner.GetLockedBackpack(1));
						spawnedLockedWeapon = true;
					}
					if (PlayerItemSpawner.GunIsLocked("lasergun") && dif == 2) {
						SpawnGunAltar(GroundPosition(true), PlayerItemSpawner.GetLockedGun(2));
						spawnedLockedWeapon = true;
					}
					if (PlayerItemSpawner.HeadIsLocked(PlayerHead.HeadType.teddy) && dif == 3) {
						SpawnHeadTomb(GroundPosition(true), PlayerItemSpawner.GetLockedHead(0));
						spawnedLockedWeapon = true;
					}
				}
				if (CurrentLevelCounter.IsLevel("downworld")) {
					if (PlayerItemSpawner.GunIsLocked("lightninggun") && dif == 1) {
						SpawnGunAltar(GroundPosition(true), PlayerItemSpawner.GetLockedGun(3));
						spawnedLockedWeapon = true;
					}
					if (PlayerItemSpawner.GunIsLocked("rocketgun") && dif == 3) {
						SpawnGunAltar(GroundPosition(true), PlayerItemSpawner.GetLockedGun(4));
						spawnedLockedWeapon = true;
					}
				}
			}


			// The chest chance is difficulty times 10 percent: at difficulty 2 the check is
			// Random.Range(0,100) < 20, so 20 in 100, and at difficulty 3 it is 30 in 100.
			if (dif > 1) {
				if (Random.Range(0, 100) < dif * 10) {
					spawner.Spawn(spawner.chest, GroundPosition(), true);
					spawnedLockedWeapon = true;
				}
			}
		}
	}

	public bool SpawnGunAltar(Vector2 pos) {
		return SpawnGunAltar(pos, PlayerItemSpawner.RandomGun(true));
	}
	/// <summary>
	/// Returns false and spawns nothing when no gun prefab is given. The altar sits one unit below
	/// pos, the gun spawns at pos, and the altar keeps a reference to it.
	/// </summary>
	public bool SpawnGunAltar(Vector2 pos, GameObject gun) {
		if (gun == null) {
			return false;
		}
		pos += Vector2.down;
		DressingSpawner spawner = FindObjectOfType<DressingSpawner>();
		GameObject obj = spawner.Spawn(spawner.gunAltar, pos);
		obj.GetComponent<GunAltar>().gun = PlayerItemSpawner.Spawn(pos, gun).GetComponent<Gun>();
		return true;
	}

	public bool SpawnHeadTomb(Vector2 pos) {
		return SpawnHeadTomb(pos, PlayerItemSpawner.RandomHead(true));
	}

	/// <summary>
	/// Follows the same pattern as SpawnGunAltar, with a gravestone a quarter unit lower; its
	/// BackpackRack component holds the spawned head.
	/// </summary>
	public bool SpawnHeadTomb(Vector2 pos, GameObject head) {
		if (head == null) {
			return false;
		}
		pos += Vector2.down * .25f;
		DressingSpawner spawner = FindObjectOfType<DressingSpawner>();
		GameObject obj = spawner.Spawn(spawner.gravestone, pos);

		obj.GetComponent<BackpackRack>().carriedItem = PlayerItemSpawner.Spawn(pos, head).GetComponent<CarryItem>();
		return true;
	}
	public bool SpawnBackPackRack(Vector2 pos) {
		return SpawnBackPackRack(pos, PlayerItemSpawner.RandomBackpack(true));
	}
	public bool SpawnBackPackRack(Vector2 pos, GameObject backpack) {
		if (backpack == null) {
			return false;
		}
		pos += Vector2.down * .5f;
		DressingSpawner spawner = FindObjectOfType<DressingSpawner>();
		GameObject obj = spawner.Spawn(spawner.clothesrack, pos);
		obj.GetComponent<BackpackRack>().carriedItem = PlayerItemSpawner.Spawn(pos, backpack).GetComponent<CarryItem>();
		return true;
	}

	Vector2 AirPosition() {
		if (g.airpositions.Count <= 0) {
			return Vector2.zero;
		}
		return g.airpositions[Random.Range(0, g.airpositions.Count)];
	}
	/// <summary>
	/// With checkRoof, spots are tried in random order and the first with nothing on the surface
	/// mask within 1.28 units straight up is chosen; removeafteruse then deletes every stored spot
	/// within 0.5 of it. An empty list yields (-1000, -1000).
	/// </summary>
	Vector2 GroundPosition(bool checkRoof = false, bool removeafteruse = false) {
		Vector2 p = new Vector2(-1000, -1000);
		int index = Random.Range(0, g.groundpositions.Count);
		if (g.groundpositions.Count > 0) {
			p = g.groundpositions[index];
		}
		if (checkRoof) {
			// Scramble shuffles g.groundpositions in place, so l is the same list that RemoveAt
			// edits below.
			List<Vector2> l = Scramble(g.groundpositions);
			for (int i = 0; i < l.Count; i++) {
				p = l[i];
				RaycastHit2D hit = Physics2D.Raycast(p, Vector2.up, 1.28f, (int)GameSettings.SETTINGS.surfacemask);
				// If no spot has clear headroom, p ends as the last shuffled spot and nothing is
				// removed.
				if (!hit) {
					for (int j = g.groundpositions.Count - 1; j >= 0; j--) {
						// Every stored position within 0.5 of the chosen spot is matched. The loop
						// runs backwards, so removing a match does not shift entries still to check.
						if ((g.groundpositions[j] - p).magnitude < .5f) {
							index = j;
							if (removeafteruse) {
								g.groundpositions.RemoveAt(index);
							}
						}

					}
					break;
				}
			}
		} else {
			if (removeafteruse) {
				g.groundpositions.RemoveAt(index);
			}
		}
		return p;
	}

	List<Vector2> Scramble(List<Vector2> l) {
		int n = l.Count;
		while (n > 1) {
			n--;
			int k = Random.Range(0, l.Count);
			Vector2 value = l[k];
			l[k] = l[n];
			l[n] = value;
		}
		return l;
	}

	/// <summary>
	/// Named items map directly, though some backpack and head requests first take a level's locked
	/// unlock item while spawnedUnlock is false. "random" rolls a type from 0 to 4 and then adjusts
	/// it by the heart and ammo flags.
	/// </summary>
	public SellAltar SpawnSellAltar(Vector2 pos, string item = "random") {
		DressingSpawner spawner = FindObjectOfType<DressingSpawner>();
		SellAltar s = spawner.Spawn(spawner.sellaltar, pos).GetComponent<SellAltar>();
		if (item == "random") {
			int type = UnityEngine.Random.Range(0, 5); //5 is special unlock sacrifice
			// Trace after a hangout reset: neither flag is set, so 0 to 4 can roll, with a 5 in
			// 100 chance of type 5. If that altar gets a heart, the next is forced to ammo (type
			// 4), and after that only 0 to 2 remain.
			if (gotheart && gotammo) {
				type = UnityEngine.Random.Range(0, 3);
			} else if (gotammo) {
				type = 3;
			} else if (gotheart) {
				type = 4;
			} else {
				if (UnityEngine.Random.Range(0, 100) < 5) {
					type = 5;
				}
			}
			if (!spawnedUnlock && CurrentLevelCounter.IsLevel("cavecorridor") && PlayerItemSpawner.BackpackIsLocked(Backpack.Type.fastShot)) {
				s.subject = spawner.Spawn(PlayerItemSpawner.GetLockedBackpack(2), pos);
				spawnedUnlock = true;
			} else if (!spawnedUnlock && CurrentLevelCounter.IsLevel("robotcorridor") && PlayerItemSpawner.HeadIsLocked(PlayerHead.HeadType.gun)) {
				s.subject = spawner.Spawn(PlayerItemSpawner.GetLockedHead(3), pos);
				spawnedUnlock = true;
			} else if (!spawnedUnlock && CurrentLevelCounter.IsLevel("downworldcorridor") && PlayerItemSpawner.BackpackIsLocked(Backpack.Type.invincibility)) {
				s.subject = spawner.Spawn(PlayerItemSpawner.GetLockedBackpack(3), pos);
				spawnedUnlock = true;
			} else if (!spawnedUnlock && CurrentLevelCounter.IsLevel("fartworldcorridor") && PlayerItemSpawner.HeadIsLocked(PlayerHead.HeadType.ghost)) {
				s.subject = spawner.Spawn(PlayerItemSpawner.GetLockedHead(4), pos);
				spawnedUnlock = true;
			} else {
				if (type == 0) {
					s.subject = spawner.Spawn(PlayerItemSpawner.RandomBackpack(true), pos);
				}
				if (type == 1) {
					s.subject = spawner.Spawn(PlayerItemSpawner.RandomGun(true), pos);
				}
				if (type == 2) {
					s.subject = spawner.Spawn(PlayerItemSpawner.RandomHead(true), pos);
				}
				if (type == 3) {
					s.subject = spawner.Spawn(spawner.heart, pos);
					gotheart = true;
				}
				if (type == 4) {
					s.subject = spawner.Spawn(spawner.ammo, pos);
					gotammo = true;
				}
				if (type == 5) {
					s.subject = spawner.Spawn(PlayerItemSpawner.GetLockedBackpack(4), pos);
				}
			}
		} else if (item == "backpack" && !spawnedUnlock && PlayerItemSpawner.BackpackIsLocked(Backpack.Type.ball) && UnityEngine.Random.Range(0, 100) < 90) {
			s.subject = spawner.Spawn(PlayerItemSpawner.GetLockedBackpack(4), pos);
			spawnedUnlock = true;
		} else if (item == "backpack" && !spawnedUnlock && CurrentLevelCounter.IsLevel("cavecorridor") && PlayerItemSpawner.BackpackIsLocked(Backpack.Type.fastShot)) {
			s.subject = spawner.Spawn(PlayerItemSpawner.GetLockedBackpack(2), pos);
			spawnedUnlock = true;
		} else if (item == "head" && !spawnedUnlock && CurrentLevelCounter.IsLevel("robotcorridor") && PlayerItemSpawner.HeadIsLocked(PlayerHead.HeadType.gun)) {
			s.subject = spawner.Spawn(PlayerItemSpawner.GetLockedHead(3), pos);
			spawnedUnlock = true;
		} else if (item == "backpack" && !spawnedUnlock && CurrentLevelCounter.IsLevel("downworldcorridor") && PlayerItemSpawner.BackpackIsLocked(Backpack.Type.invincibility)) {
			s.subject = spawner.Spawn(PlayerItemSpawner.GetLockedBackpack(3), pos);
			spawnedUnlock = true;
		} else if (item == "head" && !spawnedUnlock && CurrentLevelCounter.IsLevel("fartworldcorridor") && PlayerItemSpawner.HeadIsLocked(PlayerHead.HeadType.ghost)) {
			s.subject = spawner.Spawn(PlayerItemSpawner.GetLockedHead(4), pos);
			spawnedUnlock = true;
		} else if (item == "healing") {
			if (UnityEngine.Random.Range(0, 100) < 40) {
				s.subject = spawner.Spawn(spawner.heart, pos);
			} else {
				s.subject = spawner.Spawn(spawner.ammo, pos);
			}
		} else if (item == "heart") {
			s.subject = spawner.Spawn(spawner.heart, pos);
		} else if (item == "ammo") {
			s.subject = spawner.Spawn(spawner.ammo, pos);
		} else if (item == "head") {
			s.subject = spawner.Spawn(PlayerItemSpawner.RandomHead(true), pos);
		} else if (item == "gun") {
			s.subject = spawner.Spawn(PlayerItemSpawner.RandomGun(true), pos);
		} else if (item == "backpack") {
			s.subject = spawner.Spawn(PlayerItemSpawner.RandomBackpack(true), pos);
		} else if (item == "skull") {
			// "skull", "rifle" and "reload" offer the player's start item and fall back to a fixed
			// locked item when there is none; for "reload", an ankh start backpack also falls
			// back.
			GameObject g = PlayerItemSpawner.StartHead();
			if (g == null) {
				g = PlayerItemSpawner.GetLockedHead(1);
			}
			s.subject = spawner.Spawn(g, pos);
		} else if (item == "rifle") {
			GameObject g = PlayerItemSpawner.StartGun();
			if (g == null) {
				g = PlayerItemSpawner.GetLockedGun(0);
			}
			s.subject = spawner.Spawn(g, pos);
		} else if (item == "reload") {
			GameObject g = PlayerItemSpawner.StartBackpack();
			if (g == null || g.GetComponent<Backpack>().mType == Backpack.Type.ankh) {
				g = PlayerItemSpawner.GetLockedBackpack(0);
			}
			s.subject = spawner.Spawn(g, pos);
		}
		// An altar with nothing to sell is destroyed, but its component is still returned to the
		// caller.
		if (s.subject == null) {
			Destroy(s.gameObject);
		}
		return s;
	}
	/// <summary>
	/// Altars are spaced 2.75 units to the right: the normal shop places healing, head, gun and
	/// backpack at 0, 2.75, 5.5 and 8.25, with the merchant at 11. deathMerch puts the merchant
	/// first.
	/// </summary>
	public void SpawnMerchantHangout(Vector2 pos, int tables = 4, bool deathMerch = false) {
		DressingSpawner spawner = FindObjectOfType<DressingSpawner>();

		// Each hangout gets its own unlock and heart/ammo sequence; the flags are cleared again at
		// the end, so the next "random" altar starts from the no-flags case.
		gotammo = gotheart = false;
		float tableOffset = 2.75f;
		spawnedUnlock = false;
		float tableindex = 0;
		if (deathMerch) {
			Merchant merch = spawner.Spawn(spawner.merchant, pos + Vector2.right * (tableindex * tableOffset), true).GetComponent<Merchant>();
			tableindex++;
			SpawnSellAltar(pos + Vector2.right * (tableindex * tableOffset), "skull");
			tableindex++;
			SpawnSellAltar(pos + Vector2.right * (tableindex * tableOffset), "rifle");
			tableindex++;
			SpawnSellAltar(pos + Vector2.right * (tableindex * tableOffset), "reload");
			tableindex++;
		} else {
			SpawnSellAltar(pos + Vector2.right * (tableindex * tableOffset), "healing");
			tableindex++;
			SpawnSellAltar(pos + Vector2.right * (tableindex * tableOffset), "head");
			tableindex++;
			SpawnSellAltar(pos + Vector2.right * (tableindex * tableOffset), "gun");
			tableindex++;
			SpawnSellAltar(pos + Vector2.right * (tableindex * tableOffset), "backpack");
			tableindex++;
			Merchant merch = spawner.Spawn(spawner.merchant, pos + Vector2.right * (tableindex * tableOffset), true).GetComponent<Merchant>();
		}
		gotammo = gotheart = false;
	}

	/// <summary>
	/// Uses the start item for each requested empty slot and falls back to a random one. Each spot
	/// needs headroom and is removed after use, so items never share a position.
	/// </summary>
	bool SpawnStartItems(bool head = true, bool gun = true, bool backpack = true) {
		bool spawnedLockedWeapon = false;

		Player p = GameControls.player;
		if (head && !p.HASHEAD) {
			GameObject g = PlayerItemSpawner.StartHead();
			if (g == null) {
				g = PlayerItemSpawner.RandomHead(true);
			}
			SpawnHeadTomb(GroundPosition(true, true), g);
			spawnedLockedWeapon = true;
		}
		if (gun && !p.HASGUN) {
			GameObject g = PlayerItemSpawner.StartGun();
			if (g == null) {
				g = PlayerItemSpawner.RandomGun(true);
			}
			SpawnGunAltar(GroundPosition(true, true), g);
			spawnedLockedWeapon = true;
		}
		if (backpack && !p.HASBACKPACK && PlayerItemSpawner.ThereAreBackpacks()) {
			GameObject g = PlayerItemSpawner.StartBackpack();
			if (g == null) {
				g = PlayerItemSpawner.RandomBackpack(true);
			}
			SpawnBackPackRack(GroundPosition(true, true), g);
			spawnedLockedWeapon = true;
		} return spawnedLockedWeapon;
	}
	/// <summary>
	/// Like SpawnStartItems, but always uses random items; Doshit uses the result to skip
	/// locked-item altars.
	/// </summary>
	bool SpawnRandomStartItems() {
		bool spawnedLockedWeapon = false;
		Player p = GameControls.player;
		if (!p.HASHEAD) {
			GameObject g = PlayerItemSpawner.RandomHead(true);
			SpawnHeadTomb(GroundPosition(true, true), g);
			spawnedLockedWeapon = true;
		}
		if (!p.HASGUN) {
			GameObject g = PlayerItemSpawner.RandomGun(true);
			SpawnGunAltar(GroundPosition(true, true), g);
			spawnedLockedWeapon = true;
		}
		if (!p.HASBACKPACK && PlayerItemSpawner.ThereAreBackpacks()) {
			GameObject g = PlayerItemSpawner.RandomBackpack(true);
			SpawnBackPackRack(GroundPosition(true, true), g);
			spawnedLockedWeapon = true;
		}
		return spawnedLockedWeapon;
	}

}
