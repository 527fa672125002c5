/*
 * Fires a shotgun burst. Shoot spawns one pellet and sets the counter to 4, and then Update fires
 * one more pellet per frame with spread widening 0.07, 0.14, 0.21, 0.28. Movement stays locked
 * until the last pellet, and dropping the gun mid-burst ends it.
 */
using UnityEngine;

public class Shotgun : MonoBehaviour {
	
	private Gun gun;
	private int shooting;

	// Use this for initialization
	void Start () {
		gun = GetComponent<Gun>();
		gun.scon.AddAnimation("idle",6,6,true);
		gun.OnShoot += Shoot;
		gun.SetSpread(0.05f);
		gun.SetAmmo(GValues.Get(GValues.INTVALUE.shotgunAmmo));
		gun.SetShootCD(0.7f);
		gun.AutomaticFire(true);
		gameObject.name = "shotgun";
	}

	void Update(){
		if (shooting > 0){
			if (!gun.item.ONPLAYER){
				shooting = -1;
				return;
			}
			gun.SetSpread((5-shooting) * 0.07f);
			gun.SpawnBullet(25f, 5f, "shotgun");
			shooting--;

			gun.PushBack(1f);

			Player p = gun.item.player;
			p.plat.canmove = false;
			if (shooting == 0){
				p.notWrecked = false;
				if (!p.WRECKED){
					p.plat.canmove = true;
				}
			}
		}
	}

	void Shoot(){
		gun.item.player.notWrecked = true;
		gun.item.player.plat.canmove = false;
		shooting = 4;
		gun.SetSpread(0.1f);
		gun.SpawnBullet(25f, 5f, "shotgun");
		gun.PushPlayer(6f);
		gun.item.sfx.ShotgunShoot();
	}
}
