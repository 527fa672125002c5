/*
 * Keeps one HUDAmmoBullet per round of a gun's MAXAMMO and shows or hides them as the gun goes on
 * and off the player. Update polls item.ONPLAYER to call PickupGun or DropGun. The gun's OnPickup
 * event calls BringUpHUD, which plays a popup sound and re-arms a swoosh sound that plays once,
 * about 0.95 seconds later. ResetHUD brings the bullet list up to MAXAMMO.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HUDAmmo : MonoBehaviour {

	SoundEffectsBank sfx;

	Gun gun;
	List<HUDAmmoBullet> bullets = new List<HUDAmmoBullet>();
	public int ammo;
	bool onplayer;

	bool playedswoosh;
	float sfxtimer;

	/// <summary>
	/// Shared by every HUDAmmo and kept across scene loads, so bullets outlive scene changes.
	/// </summary>
	static GameObject container;

	void Awake () {
		gun = GetComponent<Gun>();
		gun.OnPickup += BringUpHUD;

		// Bullets start hidden until the gun is seen on the player.
		DropGun();
	}

	void Start () {
		sfx = gun.item.sfx;
	}
	
	void Update () {
		
		if (gun == null) DestroyImmediate(gameObject);
		else {
			if (!onplayer && gun.item.ONPLAYER) {
				PickupGun();
			}

			if (onplayer && !gun.item.ONPLAYER) {
				DropGun();
			}
		}
		// sfxtimer runs on scaled time, so the swoosh waits while the game is paused.
		if (!playedswoosh && gun.item.ONPLAYER) {
			if (sfxtimer > .95f) {
				gun.item.sfx.HUDSwoosh();
				playedswoosh = true;
			} else {
				sfxtimer += Time.deltaTime;
			}
		}
	}

	void BringUpHUD () {
		foreach (HUDAmmoBullet b in bullets) {
			b.Visible();
		}
		if (sfx != null) {
			sfx.AmmoHUDPopup();
		}

		sfxtimer = 0f;
		playedswoosh = false;
	}

	void PickupGun () {
		for (int i = 0; i < bullets.Count; i ++) {
			bullets[i].Show();
		}

		onplayer = true;
	}

	void DropGun () {
		for (int i = 0; i < bullets.Count; i ++) {
			bullets[i].Hide();
		}

		onplayer = false;
	}

	void GenBullet () {
		if (container == null) {
			container = new GameObject("AmmoHUDContainer");
			DontDestroyOnLoad(container);
		}
		
		GameObject bpObj = new GameObject("bullet");
		bpObj.transform.parent = container.transform;
		bpObj.transform.position = gun.transform.position;
		
		bullets.Add(bpObj.AddComponent<HUDAmmoBullet>());
		bullets.Last().gun = gun;
		// Setup and index both get the new bullet's position in the list, which is Count - 1.
		bullets.Last().Setup(bullets.Count - 1);
		bullets.Last().index = bullets.Count - 1;
	}

	public void ResetHUD () {
		// The i--, i++ pair leaves i at MAXAMMO. Each pass removes the element at that index, so
		// the list shrinks until Count equals MAXAMMO. Example: 12 bullets with MAXAMMO 9 removes
		// three.
		for (int i = gun.MAXAMMO; i < bullets.Count; i --, i ++) {
			Destroy(bullets[i].gameObject);
			bullets.RemoveAt(i);
		}
		// Creates new bullets when the list is shorter than MAXAMMO.
		for (int i = bullets.Count; i < gun.MAXAMMO; i ++) {
			GenBullet();
		}
		if (gun.item.ONPLAYER) BringUpHUD();
	}
}
