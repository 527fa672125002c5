/*
 * Makes a loot pickup refill the player's gun. When Loot triggers, the held gun becomes the
 * target, and on arrival that gun is reloaded.
 */
using UnityEngine;

public class AmmoDrop : MonoBehaviour
{
	Loot loot;
	SCON scon;

	void Start()
	{
		loot = GetComponent<Loot>();
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 144, 6, true);

		loot.OnPickup += GivePlayerAmmo;
		loot.SetTargetItem += GoToGun;
	}

	void GoToGun()
	{
		// With no gun, targetitem is left as it was, so Trigger does nothing while it is still
		// null.
		if (GameControls.player.HASGUN)
		{
			loot.targetitem = GameControls.player.gun.gameObject;
		}
	}

	void GivePlayerAmmo()
	{
		Gun g = loot.targetitem.GetComponent<Gun>();
		g.ActuallyReload();

		loot.sfx.AmmoPickup();
	}
}
