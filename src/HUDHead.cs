/*
 * Keeps one HUDHeart per point of a PlayerHead's maximum health and shows or hides them as the
 * head is picked up or dropped. Pickup and hurt-drop events pop every heart into view, play a
 * popup sound and restart a timer. While the head is carried, that timer plays a swoosh once,
 * about a second later. Hearts are created only by ResetHUD, which resizes the list to MAXHEALTH,
 * and they all live under one static container kept across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class HUDHead : MonoBehaviour {

	private List<HUDHeart> hearts = new List<HUDHeart>();
	private PlayerHead head;
	private SoundEffectsBank sfx;

	public int ammo;
	private bool onplayer, playedswoosh;
	private static GameObject container;
	private float sfxtimer;

	private void Awake () {
		head = GetComponent<PlayerHead>();
		head.item.OnPickup += BringUpHUD;
		head.item.OnHurtDrop += BringUpHUD;

		DropHead();
	}
	
	private void Start () {
		sfx = head.item.sfx;
	}

	private void Update () {

		// ammo simply mirrors the number of hearts.
		ammo = hearts.Count;

		if (head == null) {
			Destroy(gameObject);
		} else {
			// Acts only when ONPLAYER changes, so Show and Hide fire once per pickup or drop.
			if (!onplayer && head.item.ONPLAYER) {
				PickupHead();
			} if (onplayer && !head.item.ONPLAYER) {
				DropHead();
			}
		}


		if (!playedswoosh && head.item.ONPLAYER) {
			// Counts scaled time; after a reset to 0 the swoosh plays once, about 0.95 seconds
			// later.
			if (sfxtimer > 0.95f) {
				head.item.sfx.HUDSwoosh();
				playedswoosh = true;
			} else {
				sfxtimer += Time.deltaTime;
			}
		}
	}

	private void BringUpHUD() {
		if (!GameControls.player.life.DEAD) {
			foreach (HUDHeart h in hearts) {
				h.Visible();
			}
			if (sfx != null) sfx.HeartHUDPopup();
			sfxtimer = 0f;
			playedswoosh = false;
		}
	}
	private void PickupHead() {
		for (int i=0;i<hearts.Count;i++) {
			hearts[i].Show();
		}
		onplayer = true;
	}
	private void DropHead() {
		for (int i=0;i<hearts.Count;i++) {
			hearts[i].Hide();
		}
		onplayer = false;
	}

	private void GenHeart() {
		// The container is shared by every HUDHead and survives scene loads.
		if (container == null) {
			container = new GameObject("HeartsHUDContainer");
			DontDestroyOnLoad(container);
		}

		GameObject gotemp = new GameObject("heart");
		gotemp.transform.parent = container.transform;
		gotemp.transform.position = head.transform.position;
		hearts.Add(gotemp.AddComponent<HUDHeart>());
		hearts.Last().Setup(hearts.Count-1);
		hearts.Last().head = head;
		hearts.Last().index = hearts.Count-1;
	}

	public void ResetHUD() {
		if (head == null ) {
			print ("head");
		} else if (head.life == null) {
			print ("life");
		}
		// The i--,i++ pair leaves i fixed at MAXHEALTH, so each pass removes the element there
		// until the count drops to MAXHEALTH: with MAXHEALTH 3 and five hearts, index 3 is removed
		// twice.
		for (int i=head.life.MAXHEALTH;i<hearts.Count;i--,i++) {
			Destroy(hearts[i].gameObject);
			hearts.RemoveAt(i);
		}
		// Adds hearts until the count equals MAXHEALTH, each new one taking the next index.
		for (int i=hearts.Count;i < head.life.MAXHEALTH;i++) {
			GenHeart();
		}
		if (head.item.ONPLAYER) BringUpHUD();
	}
}
