/*
 * Sets up a gun as an automatic rifle with slight spread, a 0.2 s cooldown and ammo from game
 * values. Each shot spawns one rifle bullet and applies recoil.
 */
using UnityEngine;

public class Rifle : MonoBehaviour {
	
	private Gun gun;

	// Use this for initialization
	void Start () {
		gun = GetComponent<Gun>();
		gun.scon.AddAnimation("idle",0,6,true);
		gun.OnShoot += Shoot;
		gun.AutomaticFire(true);
		gun.SetSpread(0.025f);
		gun.SetAmmo(GValues.Get(GValues.INTVALUE.rifleAmmo));
		gun.SetShootCD(0.2f);
		gameObject.name = "rifle";
	}

	void Shoot(){
		Bullet b = gun.SpawnBullet(25f, 15f, "rifle");
		gun.PushPlayer(1f);
		gun.PushBack(0.5f);
		gun.item.sfx.RifleShoot();
	}
}
