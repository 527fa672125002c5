/*
 * Sets up a pickup with a six-frame idle animation at half scale. Pickup is subscribed to the
 * Loot's OnPickup event and takes the player's own backpack when present, otherwise the spawner's
 * current one.
 */
using UnityEngine;

public class FruitItem : MonoBehaviour {
	
	private SCON scon;
	private Loot loot;

	void Start () {
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 91, 6);
		scon.SetScaleTarget(0.5f, 0.5f);
		loot = GetComponent<Loot>();
		loot.OnPickup += Pickup;
	}
	
	void Update () {
	
	}

	public void Pickup(){
		Backpack backpack = null;
		Player p = GameControls.player;
		if (p.HASBACKPACK){
			backpack = p.backpack;
		} else {
			backpack = PlayerItemSpawner.currentBackpack;
		}
	}
}
