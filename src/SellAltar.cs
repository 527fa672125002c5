/*
 * Runs a shop pedestal that holds a subject item for sale. SetSubject disables the item's Loot and
 * CarryItem and records its kind, and Update keeps it floating and wobbling at carryTrans. When
 * the player stands within 1 unit and presses reload, BuyItem spends runes. A purchase re-enables
 * the item's components and pulls it toward the player, and 0.05 s later LookToReplace equips it
 * or drops the player's matching part, then clears the subject. Cost is randomized to 1–3, or 0 on
 * limbo levels.
 */
using UnityEngine;

public class SellAltar : MonoBehaviour
{
	public int cost = 3;

	public Transform carryTrans;
	public GameObject subject;
	Merchant merch;
	public SCON scon;
	public bool itemBought;
	bool hasItem;

	float sine ;


	public Loot loot;
	CarryItem item;
	bool init;
	string itemType;
	Vector2 carrydir;
	RanDir carryrandir;

	public string ITEMTYPE
	{
		get { return itemType; }
	}

	void Awake()
	{
		// Awake runs before Start, so an assigned subject is pinned immediately. Start calls
		// SetSubject again after its own setup.
		SetSubject(subject);
	}

	void Start()
	{
		cost = Random.Range(1, 4);
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 90, 6, true);
		sine = Random.Range(-1000f, -660f);
		carryrandir = gameObject.AddComponent<RanDir>();
		carryrandir.SetSpeed(3f);
		SetSubject(subject);

		if (CurrentLevelCounter.LevelContains("limbo"))
		{
			print("limbo level, everything free");
			cost = 0;
		}
	}
	public void SetSubject(GameObject g)
	{
		subject = g;
		if (subject != null)
		{
			subject.transform.position = carryTrans.position;
			loot = subject.GetComponent<Loot>();
			if (loot != null)
			{
				loot.enabled = false;
			}
			item = subject.GetComponent<CarryItem>();
			if (item != null)
			{
				item.pickupCD.Stop();
				item.enabled = false;
			}

			// Guns are displayed pointing right and everything else pointing up.
			if (subject.GetComponent<Gun>() != null)
			{
				carrydir = Vector2.right;
			}
			else
			{
				carrydir = Vector2.up;
			}
			// The checks run in order, so an object with both a head and a gun component is
			// labelled head.
			if (subject.GetComponent<PlayerHead>() != null)
			{
				itemType = "head";
			}
			else if (subject.GetComponent<Gun>() != null)
			{
				itemType = "gun";
			}
			else if (subject.GetComponent<Backpack>() != null)
			{
				itemType = "backpack";
			}
			else
			{
				itemType = "random";
			}
		}

		// hasItem records that a subject was set. If that object later disappears, Update treats
		// it as bought.
		hasItem = subject != null;
		init = true;
	}

	void Update()
	{
		if (!init)
		{
			return;
		}
		if (GameControls.player.JUSTPICKEDSOMETHING)
		{
			return;
		}
		if (hasItem)
		{
			if (subject == null)
			{
				itemBought = true;
			}
			else
			{
				if (!itemBought)
				{
					// The carry direction is blended with a wandering random direction so the
					// displayed item sways.
					Vector2 dualDir = carrydir + carryrandir.Dir(0.2f, 0.3f);
					if (loot != null && loot.scon != null)
					{
						loot.scon.SetRotationTarget(dualDir, 0.2f);
					}
					if (item != null && item.scon != null)
					{
						item.scon.SetRotationTarget(dualDir, 0.2f);
					}

					PhysicsObject phys = subject.GetComponent<PhysicsObject>();
					phys.setAirRotation = false;

					if (loot != null && loot.phys != null)
					{
						loot.phys.Deactivate();
					}

					float playerDistance = (transform.position - GameControls.player.transform.position).magnitude;
					// Buying needs the player within 1 unit. The first close frame only finds the
					// Merchant, and the cost shows from the next frame.
					if (playerDistance < 1f)
					{
						// ask to buy for cost
						if (merch == null)
						{
							merch = FindObjectOfType<Merchant>();
						}
						else
						{
							merch.ShowCost(cost);
						}

						GameControls.ShowInputPromptReload(transform.position + Vector3.up * 2f, false);

						if (PlayerControls.ReloadOnDown(false))
						{
							BuyItem();
						}
					}
				}
			}

			if (!itemBought)
			{
				KeepItem();
			}
		}

		// After purchase the item lerps toward the player at rate 6 with its loot velocity zeroed,
		// until LookToReplace clears subject.
		if (itemBought && subject != null && loot != null)
		{
			if (loot.phys != null)
			{
				loot.phys.VELOCITY = Vector2.zero;
			}
			subject.transform.position = Vector2.Lerp(subject.transform.position, GameControls.player.POSITION, 6f * Time.deltaTime);
		}

		sine += Time.deltaTime;
	}

	void KeepItem()
	{
		Rigidbody2D rg = subject.GetComponent<Rigidbody2D>();
		if (rg != null)
		{
			rg.position = Vector2.Lerp(rg.position, carryTrans.position, 6f * Time.deltaTime);
			rg.velocity = Vector2.zero;
		}
		// The item rocks ±0.5 radians, about ±28.6 degrees, as sine advances one per second.
		subject.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Sin(sine) * 0.5f * Mathf.Rad2Deg);
	}

	void BuyItem()
	{
		Player p = GameControls.player;
		// Runes are checked and then deducted here, so with cost 0 any count succeeds.
		if (StateSaver.inst.runecount >= cost)
		{
			if (merch != null)
			{
				merch.OnSell();
			}
			itemBought = true;

			subject.transform.rotation = Quaternion.identity;

			PhysicsObject phys = subject.GetComponent<PhysicsObject>();
			phys.setAirRotation = true;

			if (loot != null)
			{
				loot.enabled = true;
			}
			if (item != null)
			{
				item.enabled = true;
			}

			// The equip-or-drop step runs 0.05 s later through Invoke, after the purchase has
			// re-enabled the item's components.
			Invoke("LookToReplace", 0.05f);

			StateSaver.inst.runecount -= cost;
		}
		else if (merch != null)
		{
			merch.OnCantAfford();
		}
	}

	/// <summary>
	/// For each kind the subject has, if the player already owns one, the player's part is dropped
	/// and the bought item is not picked up here. Otherwise the bought item is picked up directly
	/// with its cooldown stopped.
	/// </summary>
	void LookToReplace()
	{
		Player p = GameControls.player;
		PlayerHead head = subject.GetComponent<PlayerHead>();
		if (head != null)
		{
			if (p.HASHEAD)
			{
				p.head.item.Drop();
			}
			else
			{
				head.item.pickupCD.Stop();
				head.item.Pickup(p, 2f, false);
			}
		}

		Gun gun = subject.GetComponent<Gun>();
		if (gun != null)
		{
			if (p.HASGUN)
			{
				p.gun.item.Drop();
			}
			else
			{
				gun.item.pickupCD.Stop();
				gun.item.Pickup(p, 2f, true);
			}
		}

		Backpack pack = subject.GetComponent<Backpack>();
		if (pack != null)
		{
			if (p.HASBACKPACK)
			{
				p.backpack.item.Drop();
			}
			else
			{
				pack.item.pickupCD.Stop();
				pack.item.Pickup(p, 2f, true);
			}
		}

		// Clearing the subject sets hasItem false, which ends both the display and the follow
		// logic.
		SetSubject(null);
	}
}
