/*
 * Holds an assigned gun floating over a marker, gently rocking, until the player takes it, then
 * reclaims it once it is brought back. The marker position is resampled into carrypos every 0.1
 * seconds. KeepGun pins the gun there with zero velocity and no gravity. Once the gun has been on
 * the player, TryGetGunBack waits for it to come within 1 unit of the marker before KeepGun
 * resumes.
 */
using UnityEngine;

public class GunAltar : MonoBehaviour {

	public Transform gunposTrans;
	public Gun gun;
	SCON scon;

	bool hasGun;
	bool gunPicked;
	float sine;
	Vector2 carrypos;

	// Use this for initialization
	void Start () {
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 24, 6, true);
		scon.SetSpritePositions(new Vector2(0, 1));

		hasGun = gun != null;

		// Random starting phase for the rocking angle, so each altar sways out of step.
		sine = Random.Range(-1000f, -660f);

		if(hasGun) {
			gun.item.physics.POSITION = gunposTrans.position;
		}
	}

	
	// Update is called once per frame
	void Update () {
		
		if(gun == null) hasGun = false;
		if(hasGun) {
			positionCheckTimer -= Time.deltaTime;
			if(positionCheckTimer < 0) {
				carrypos = gunposTrans.position;
				positionCheckTimer = 0.1f;
			}

			if(gun.item.ONPLAYER) gunPicked = true;

			if(!gunPicked) KeepGun();
			else TryGetGunBack();
		}

		sine += Time.deltaTime;
	}

	void KeepGun() {
		gun.item.physics.POSITION = carrypos;
		gun.item.physics.VELOCITY = Vector2.zero;
		gun.item.physics.rotation = Mathf.Sin(sine) * 0.5f;
		if(gun.item.physics.BODY != null) gun.item.physics.BODY.gravityScale = 0;
	
		gun.item.onAltar = true;
	}


	float positionCheckTimer = -1;
	void TryGetGunBack() {

		if(gun == null) return;
		if(gun.item.ONPLAYER) return;

		if((gunposTrans.position - gun.transform.position).magnitude < 1) gunPicked = false;
	}

}
