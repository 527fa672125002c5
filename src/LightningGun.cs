/*
 * Makes a gun fire a held lightning beam. The first shot spawns one lightning bullet. While the
 * trigger stays held, or for at least 0.3 s, the gun shakes the camera, resets its shoot cooldown,
 * flares every 0.2 s, zeroes the player's vertical speed and damps the horizontal speed. Releasing
 * the trigger, dropping the gun or losing the bullet ends the beam.
 */
using UnityEngine;using System.Collections;

public class LightningGun : MonoBehaviour {
	
	private Gun gun;
	private LightningBullet bullet;
	private Vector2 shootpos;
	private bool shooting;
	private float shootingTimer;
	private float flaretimer;

	// Use this for initialization
	void Start () {
		gun = GetComponent<Gun>();
		gun.scon.AddAnimation("idle",24,6,true);
		gun.OnShoot += Shoot;
		gun.SetSpread(0.1f);
		gun.SetAmmo(GValues.Get(GValues.INTVALUE.lightningAmmo));
		gun.SetShootCD(0.35f);
		gun.AutomaticFire(true);
		gameObject.name = "lightninggun";
		gun.OnDrop += OnDrop;
	}

	void Update(){
		bool was = shooting;
		if (shooting){
			CAM.SHAKE(0.25f);
			shootingTimer += Time.deltaTime;
			gun.shootCD.Reset(-1f);
			if (bullet != null && gun.item.ONPLAYER && (PlayerControls.ShootPressed(true) || shootingTimer < 0.3f)){
				if (flaretimer > 0.2f){
					gun.MuzzleFlare();
					flaretimer = 0;
					shootpos += Random.insideUnitCircle * 0.1f;
				} else {
					flaretimer += Time.deltaTime;
				}
				Player p = gun.item.player;
				Vector2 vel = p.plat.VELOCITY;
				vel.y = 0f;
				vel.x = Mathf.Lerp(vel.x, 0f, 6f * Time.deltaTime);
				p.plat.VELOCITY = vel;
			} else {
				if (bullet != null){
					// This destroys only the LightningBullet component, not its GameObject.
					Destroy(bullet);
					bullet = null;
				}
				shooting = false;
				shootingTimer = 0f;
			}
		}
	}

	private void OnDrop(){
	}

	private void Shoot(){
		if (!shooting){
			shootpos = gun.item.player.POSITION;
			gun.PushBack(1f);
			bullet = (gun.SpawnBullet(20f, 5f, "lightning")).GetComponent<LightningBullet>();
			gun.PushPlayer(4f);
			shooting = true;
		}
	}
}
