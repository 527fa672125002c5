/*
 * Connects a Backpack pickup to its HUD display. ResetHUD creates a HUDBackpackAmmo object under a
 * shared container kept across scene loads. Update polls item.ONPLAYER to show or hide it. The
 * pickup and hurt-drop events call BringUpHUD, which pops the display up with a sound and re-arms
 * a swoosh that plays once, about 0.95 seconds of scaled time later.
 */
using UnityEngine;

public class HUDBackpack : MonoBehaviour {

	HUDBackpackAmmo ammo;

	Backpack pack;
	bool onplayer;

	bool playedswoosh;
	float sfxtimer;

	static GameObject container;

	void Awake () {
		pack = GetComponent<Backpack>();
		pack.item.OnPickup += BringUpHUD;
        pack.item.OnHurtDrop += BringUpHUD;

		// Must run before DropPack, which calls ammo.Hide and so needs ammo to exist.
		ResetHUD();
		DropPack();
	}

	void Update () {
		if (pack == null) {
			Destroy(gameObject);
		} else {
			if (!onplayer && pack.item.ONPLAYER) {
				PickupPack();
			}
			if (onplayer && !pack.item.ONPLAYER) {
				DropPack();
			}
		}

		if (!playedswoosh && pack.item.ONPLAYER) {
			if (sfxtimer > .95f) {
				pack.item.sfx.HUDSwoosh();
				playedswoosh = true;
			} else {
				sfxtimer += Time.deltaTime;
			}
		}
	}

	void BringUpHUD () {
        // No popup when no player is attached or the player is WRECKED.
        if (pack.item.player != null && !pack.item.player.WRECKED) {
            ammo.Show();
            pack.item.sfx.BackpackHUDPopup();

            playedswoosh = false;
            sfxtimer = 0f;
        }
	}

	void PickupPack () {
		ammo.Show();

		onplayer = true;
	}

	void DropPack () {
		ammo.Hide();

		onplayer = false;
	}

	/// <summary>
	/// Each call creates another backpack_ammo object. The earlier one is no longer referenced
	/// here.
	/// </summary>
	public void ResetHUD () {
		if (container == null) {
			container = new GameObject("BackpackHUDContainer");
			DontDestroyOnLoad(container);
		}
		GameObject bpObj = new GameObject("backpack_ammo");
		bpObj.transform.parent = container.transform;
		bpObj.transform.position = pack.transform.position;
		ammo = bpObj.AddComponent<HUDBackpackAmmo>();
		ammo.SetBackpack(pack);
		if (pack.item.ONPLAYER) BringUpHUD();
	}

	public void CanUseSplash () {
		ammo.CanUseSplash();
	}
}
