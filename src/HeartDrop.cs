/*
 * Makes a loot pickup heal the player's head by one. The head is targeted only when the player has
 * one; otherwise the target is cleared so Loot does not trigger, and the heal happens on arrival.
 */
using UnityEngine;

public class HeartDrop : MonoBehaviour
{
	Loot loot;
	public SCON scon;

	void Awake()
	{
		loot = GetComponent<Loot>();
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 150, 6, true);
		scon.SetScaleTarget(0.5f, 0.5f, -1f);
		scon.flicker.UpdateColors();

		loot.OnPickup += HealHead;
		loot.SetTargetItem += SetTarget;
	}

	void HealHead()
	{
		if (loot.player.HASHEAD)
		{
			loot.sfx.HeartPickup();
			loot.player.head.life.Heal(1);
		}
	}

	void SetTarget()
	{
		if (loot.player.HASHEAD)
		{
			loot.targetitem = loot.player.head.gameObject;
		}
		else
		{
			loot.targetitem = null;
		}
	}
}
