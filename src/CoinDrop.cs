/*
 * Configures a loot pickup with a randomly offset idle animation at half scale, which calls
 * StateSaver.AddRune when collected.
 */
using UnityEngine;

public class CoinDrop : MonoBehaviour
{
	Loot loot;
	SCON scon;

	void Start()
	{
		loot = GetComponent<Loot>();
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 64 + Random.Range(0, 6), 6, true);

		loot.OnPickup += GivePlayerAmmo;

		float z = 0.5f;
		scon.SetScale(z, z, -1);
		scon.SetScaleTarget(z, z, -1f);
	}

	void GivePlayerAmmo()
	{
		StateSaver.AddRune();

		loot.sfx.HeartPickup();
	}
}
