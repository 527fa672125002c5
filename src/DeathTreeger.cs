/*
 * Lets the player, when close to a DeathHeadPicking helper or its death character, hand control to
 * that character to pick among the available heads. Each Update recomputes whether the player is
 * in range through the inside and cares flags. While the player is in range and the picker is
 * neither fetching nor holding a head, InArea shows the reload prompt and keeps the character
 * beside the player. Pressing reload drops any worn head, freezes the player and sets activated.
 * From then on, Controls steers the character with the stick, FindClosestHead keeps the nearest
 * head selected, and jump, reload or shoot asks the picker to pick it up.
 */
using UnityEngine;

public class DeathTreeger : MonoBehaviour {

	Player player;
	public DeathHeadPicking picker;

	bool activated;
	bool inside;
	/// <summary>
	/// Cleared on activation, so being in range stops counting as inside until the player has been
	/// outside both ranges for at least one frame.
	/// </summary>
	bool cares = true;
	int cur = -1;
	CameraBrain cam;
	Vector2 campos;
	/// <summary>
	/// Counts up from zero to just over 10 seconds; the 4-unit range around the death character
	/// only applies after the first half second.
	/// </summary>
	float reactionDelay;
	bool moved;

	// Use this for initialization
	void Start () {
		player = GameControls.player;
		cam = FindObjectOfType<CameraBrain>();
	}
	
	// Update is called once per frame
	void Update () {

		if(player.WRECKED) return;

		if(picker != null) {
			Vector2 pos = transform.position;
			Vector2 dpos = picker.death.transform.position;
			Vector2 ppos = player.POSITION;

			picker.allowIdling = true;

			if(inside || activated || (!activated && (picker.holdingHead || picker.shouldPickup)) ) {
				if(!activated) {
					player.controllable = true;
				} else {
					// While selecting, the camera is pulled to a point 3 units from the death
					// character toward the player.
					Vector2 dif = (ppos - picker.death.body.position).normalized;
					cam.HighjackCamera(picker.death.body.position + dif * 3);
				}

				if(!picker.shouldPickup && !picker.holdingHead) {
					if(activated) Controls();
					else InArea();
				}
			}

			inside = false;
			if(!player.WRECKED) {
				bool isinside = false;
				// Only a headless player triggers the 3-unit range around this object.
				if(!player.HASHEAD) if( (ppos - pos).magnitude < 3) {
					inside = true;
					isinside = true;
				}
				if(!isinside && reactionDelay > 0.5f) if( (ppos - dpos).magnitude < 4 ) {
					inside = true;
					isinside = true;
				}

				if(!isinside) cares = true;

				if(reactionDelay < 10) reactionDelay += Time.deltaTime;
			}
			if(!cares) inside = false;

		}
	
	}

	void InArea() {
		if(picker.heads.Count > 0) {
			if(PlayerControls.ReloadOnDown(false)) {
				cur = -1;
				if(player.HASHEAD) player.head.item.Drop();
				if(!player.HASHEAD) {
					player.controllable = false;
					player.plat.moving = false;
					player.plat.VELOCITY = Vector2.zero;
					player.scon.LoadAnimation("idle", true);

					activated = true;
					moved = true;
					cares = false;
				}
				FindClosestHead(Vector2.one);
			}
			float dir = Mathf.Sign(picker.death.body.position.x - player.POSITION.x);
			picker.allowIdling = false;
			// With the player nearly still, the character drifts to 1 unit on its own side and 1.5
			// above the player; otherwise its velocity is damped toward zero.
			if(player.plat.VELOCITY.magnitude < 0.1f) MoveDeathTo(player.POSITION + new Vector2(dir, 1.5f));
			else picker.death.body.velocity = Vector2.Lerp(picker.death.body.velocity, Vector2.zero, 8 * Time.deltaTime);

			if(player.plat.GROUNDED) GameControls.ShowInputPromptReload(picker.death.transform.position, false);
		}
	}

	void MoveDeathTo(Vector2 target) {
		Vector2 pos = picker.death.body.position;
		Vector2 dif = target - pos;
		if(dif.magnitude > 0.5f) {
			picker.death.handleMovementDir = true;
		} else {
			int ldir = picker.death.lookdir;
			picker.death.lookdir = Mathf.RoundToInt(Mathf.Sign(player.POSITION.x - pos.x));
			if(picker.death.lookdir != ldir) picker.death.Squish(1.1f, 0.9f);
		}
		// Target speed grows with distance and is capped: 1 unit away gives 3, and 3 or more units
		// gives 9.
		float maxspeed = Mathf.Min(dif.magnitude, 3) * 3;
		picker.death.body.velocity = Vector2.Lerp(picker.death.body.velocity, dif.normalized * maxspeed, 4 * Time.deltaTime);
	}

	void Controls() {
		// Having a head ends selection, but this frame's input is still checked below.
		if(player.HASHEAD) {
			picker.StopThis();
			activated = false;
		}
		if(PlayerControls.JumpOnDown() || PlayerControls.ReloadOnDown(false) || PlayerControls.ShootOnDown(true)) {
			picker.PickupHead();
			activated = false;
			ParticleBank.SPAWN.SpeechBubble(GameControls.player.scon, SpeechSubjectBubble.SpeechBubbleType.happy);
			GameControls.player.sfx.PlayerTalk(1.5f);
		} else {
			Vector2 input = PlayerControls.StickInput(false).normalized;
			FindClosestHead(input);
		}
	}

	void FindClosestHead(Vector2 v) {
		// Stick input below 0.1 is ignored; InArea passes Vector2.one so that a first selection is
		// always made.
		if(picker.heads.Count > 0 && v.magnitude > 0.1f) {
			picker.pauseHeadFlying = true;

			if(picker.death.lookdir != picker.pickdir) picker.death.handleMovementDir = true;
			picker.pickdir = 0;

			picker.death.body.velocity = Vector2.Lerp(picker.death.body.velocity, v * 8, 12 * Time.deltaTime);

			// Starting bound for the search; if no head is nearer than it, ci keeps the current
			// selection.
			float closest = 666f;
			int ci = cur;
			Vector2 playerPickupPos = picker.death.body.position + picker.PICKDIR;
			for(int i = 0; i < picker.heads.Count; i++) {
				Vector2 ppos = picker.heads[i].transform.position;
				float dif = (playerPickupPos - ppos).magnitude;
				if(dif < closest) {
					closest = dif;
					ci = i;
				}
			}
			if(cur != ci) {
				cur = ci;
				picker.SetSelected(cur);
			}
		}
	}
}
