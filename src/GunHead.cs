/*
 * Turns a head into a second shooter. While the head and a gun are both on the player, each shot
 * of that gun schedules a delayed rifle bullet fired from the head. The player's gun pickup and
 * drop events, plus the head's own pickup and drop, attach and detach DelayedShoot on the current
 * gun, and OnDestroy unhooks everything. Update counts down the delay and eases the recoil offset
 * back.
 */
using UnityEngine;

public class GunHead : MonoBehaviour {

	private PlayerHead head;
	public GameObject bullet_prefab;
	private Gun currentGun;
	private int ammo = -1;
	private bool loadingup;
	private float timer;
	private float xoffset;
	// Use this for initialization
	void Start () {
		head = GetComponent<PlayerHead>();
		head.SetAnimation(116);
		head.SetLife(1);

		name = "gunhead";

		GameControls.player.onGunPickup += PickupGun;
		GameControls.player.onGunDrop += DropGun;

		head.item.OnPickup += PickupHead;
		head.item.OnDrop += DropGun;

		// Hooks a gun that is already held at start. It does nothing unless the head is on the
		// player.
		PickupGun(null);

		head.mType = PlayerHead.HeadType.gun;
	}

	// Update is called once per frame
	void Update () {
		xoffset = Mathf.Lerp(xoffset, 0.2f, 12f * Time.deltaTime);
		head.SetSpriteOffset(0.24f, xoffset);
		if (loadingup){
			timer -= Time.deltaTime;
			if (timer <= 0){
				Shoot();
			}
		}
	}

	private void PickupHead(){
		if (GameControls.player.HASGUN){
			currentGun = GameControls.player.gun;
			currentGun.OnShoot += DelayedShoot;
		}
	}

	private void PickupGun(GameObject g){
		if (head.item.ONPLAYER){
			currentGun = GameControls.player.gun;
			if (currentGun != null){
				currentGun.OnShoot += DelayedShoot;
			}
		}
	}

	private void DropGun(){
		DropGun(null);
	}

	private void DropGun(GameObject g){
		if (currentGun != null){
			currentGun.OnShoot -= DelayedShoot;
			currentGun = null;
		}
	}

	private void OnDestroy(){
		DropGun(null);
		GameControls.player.onGunPickup -= PickupGun;
		GameControls.player.onGunDrop -= DropGun;
	}

	private void DelayedShoot(){
		loadingup = true;
		// The delay is half the gun's reload length, capped at 0.1 s. For example, a 0.4 s reload
		// gives min(0.2, 0.1) = 0.1.
		timer = Mathf.Min(GameControls.player.gun.reloadCD.LENGTH * 0.5f, 0.1f);
	}

	private void Shoot(){

		loadingup = false;

		if (head.item.ONPLAYER){ // idek why this should matter but it crashed because something was null
			Vector2 rot = head.scon.ROTATION;
			// Turns the head's facing a quarter turn against lookdir. With lookdir 1 and a head
			// rotation pointing up (π/2), the result is 0, which points right.
			float dir = Mathf.Atan2(rot.y, rot.x) + (-Mathf.PI * 0.5f * head.item.lookdir);
			Vector2 nudgedir = new Vector2(Mathf.Cos(dir), Mathf.Sin(dir));
			Vector2 bulletorigin = new Vector2(transform.position.x + rot.x * 0.2f + head.item.lookdir * 0.1f, transform.position.y + rot.y * 0.2f);

			Vector2 bulletray = nudgedir + UnityEngine.Random.insideUnitCircle * 0.05f;

			GameObject bulletobject = Instantiate(bullet_prefab) as GameObject;
			Bullet b = bulletobject.GetComponent<Bullet>();
			b.Setup(bulletorigin, bulletray, 25f, 15f);
			CAM.PUSH(nudgedir * 0.5f);
			StateSaver.AddShot();
			bulletobject.AddComponent<RifleBullet>();
			head.item.sfx.RifleShoot();

			Vector2 shootIntersect = nudgedir;

			// When the player moves along the shot direction, the player's horizontal velocity is
			// added to the flare direction.
			if (head.item.player != null && Vector2.Dot(nudgedir, head.item.player.plat.VELOCITY) > 0f){
				shootIntersect += new Vector2(head.item.player.plat.VELOCITY.x, 0f);
			}

			ParticleBank.SPAWN.MuzzleFlare(head.scon, shootIntersect, head.scon.ROTATION * 0.3f + nudgedir * 0.64f);
			// Kicks the sprite offset back, and Update lerps it toward 0.2 again.
			xoffset -= 0.3f;
			if (GameControls.player.HASGUN){
				// Each head shot also spends one round of the held gun's ammo.
				GameControls.player.gun.AMMO--;
			}
		}
	}
}
