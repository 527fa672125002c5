/*
 * Steers Death's rigidbody between three modes each frame: idling near the player or its start
 * point, flying to the selected head in heads and pruning it, or carrying a picked head to the
 * player. DeathTreeHead adds itself to heads, and cur indexes the current target, with -1 meaning
 * none. SetSelected, NextHead and PreviousHead choose a target and PickupHead arms the pruning.
 * holdingHead switches Update to carrying until the head reaches the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathHeadPicking : MonoBehaviour {

	public List<DeathTreeHead> heads = new List<DeathTreeHead>();

	public int cur = -1;


	public Death death;
	public bool shouldPickup;
	public bool holdingHead, allowIdling = true;

	public float movespeed = 2, lerpspeed = 6;


	PlayerHead holding;
	bool idle = true;
	Vector2 offsetvel;

	public int pickdir;
	float picktimer;
	bool foundHeads;

	public Vector2 PICKDIR{
		get{return new Vector2(pickdir, 0);}
	}

	void Start(){
		death = GetComponent<Death> ();
	}

	void Update(){
		// Destroyed heads compare equal to null. Stepping i back makes the loop recheck the entry
		// that shifted into slot i.
		for (int i = 0; i < heads.Count; i++) {
			if (heads [i] == null) {
				heads.RemoveAt (i);
				i--;
			}
		}


		if (!holdingHead){
			// If the player already has a head while Death is still after one, the target is
			// dropped and Death goes back to idle.
			if (GameControls.player.HASHEAD && cur > -1) {
				cur = -1;
				holding = null;
				holdingHead = false;
				shouldPickup = false;
				if (Random.Range (0, 100) < 50) {
					ParticleBank.SPAWN.SpeechBubble (death.scon, SpeechSubjectBubble.SpeechBubbleType.pface);
				} else {
					ParticleBank.SPAWN.SpeechBubble (death.scon, SpeechSubjectBubble.SpeechBubbleType.pface);
				}
				death.scon.LoadAnimation ("idle");
			}
			if (cur > -1) {
				idle = false;

				FlyToHead ();
			} else if (allowIdling) {
				FlyToIdle ();
			}
		} else {
			HoldHead ();
			FlyToPlayer ();
		}

		// Lets the random push from a head switch die out at a rate of 1 per second.
		offsetvel = Vector2.Lerp (offsetvel, Vector2.zero, 1 * Time.deltaTime);
	}

	public void SetSelected(int i){
		cur = i;
		TalkAboutHead (true);
	}
	public void NextHead(bool deathTalking = false){
		// Wraps around, e.g. with 3 heads cur goes 2 → 0, and from -1 it starts at 0.
		if (++cur >= heads.Count)
			cur = 0;
		// Clearing pickdir makes FlyToHead pick an approach side again for the new target.
		pickdir = 0;
		death.handleMovementDir = true;
		offsetvel = Random.insideUnitCircle * movespeed * 0.8f;
		TalkAboutHead (deathTalking);
	}
	public void PreviousHead(){
		if (--cur < 0)
			cur = heads.Count - 1;
		pickdir = 0;
		death.handleMovementDir = true;
		offsetvel = Random.insideUnitCircle * movespeed * 0.8f;
		TalkAboutHead ();
	} 
	void TalkAboutHead(bool deathTalking = false){
		// Expects cur to be a valid index into heads.
		DeathTreeHead dh = heads [cur];
		if (dh != null) {
			if (deathTalking) {
				ParticleBank.SPAWN.SpeechBubble (death.scon, dh.head.scon, true);
			} else {
				ParticleBank.SPAWN.SpeechBubble (GameControls.player.scon, dh.head.scon);
			}
			GameControls.player.sfx.PlayerTalk ();
		}
	}

	public void PickupHead(){
		shouldPickup = true;
		picktimer = 0;
	}

	public void StopThis(){
		cur = -1;
		pickdir = 0;
	}
	public void GoPickup(){
		pickdir = 0;
	}

	void FlyToIdle(){
		Vector2 f = Vector2.zero;
		// A vector from Death's carry point to a spot 2 above the player and 1.5 behind where
		// Death faces.
		Vector2 idlepos = GameControls.player.POSITION + new Vector2 (-death.lookdir * 1.5f, 2) - death.CarryPosition ();
		Vector2 pl = GameControls.player.POSITION - death.body.position;
		float lerp = lerpspeed;
		// Once idle is set, Death keeps heading home until Update sees a target again. Below 0.2
		// units from startpos the factor turns negative, so it hovers near the point and never
		// sits on it.
		if (idle || pl.magnitude > 5.5f) {
			Vector2 g = death.startpos - death.body.position;
			f = g.normalized * movespeed * 0.7f * Mathf.Min (g.magnitude * 0.5f - 0.1f, 1);
			idle = true;
		} else {			
			f = idlepos.normalized * movespeed * 0.25f * Mathf.Min (idlepos.magnitude * 0.5f, 1);
		}
		// In idle the push is replaced by a slow sine and cosine bob, and the easing below runs at
		// half speed.
		offsetvel = new Vector2 (Mathf.Sin (Time.time), Mathf.Cos (Time.time * 1.44124f)) * 1f;
		death.body.velocity = Vector2.Lerp (death.body.velocity, f + offsetvel, lerp * Time.deltaTime * 0.5f);

		//ANIMATION CONTROL
		if (death.body.velocity.magnitude < 1f) {
			int dir = death.lookdir;
			if (pl.x > 0)
				death.lookdir = 1;
			else
				death.lookdir = -1;
			if (dir != death.lookdir)
				death.Squish (1.1f, 0.9f);
		}
	
	}
	public bool pauseHeadFlying = false;

	void FlyToHead(){
		// A pause skips exactly one frame, then clears itself.
		if (pauseHeadFlying) {
			pauseHeadFlying = false;
			return;
		}
		if (cur >= heads.Count) {
			cur = -1;
			allowIdling = true;
			return;
		}

		DeathTreeHead dh = heads [cur];
		if (dh != null) {
			// The side is chosen once per target, and the goal sits one unit short of the head on
			// that side, e.g. head x 5 and Death x 2 give pickdir 1 and goal x 4.
			if (pickdir == 0) {
				if (dh.position.x > death.body.position.x) {
					pickdir = 1;
				} else {
					pickdir = -1;
				}
			}
			Vector2 go = dh.position - death.body.position - PICKDIR;
			Vector2 v = Vector2.zero;
			if (go.magnitude < 0.5f) {
				// handleMovementDir makes the face-and-squish happen once per arrival.
				if (death.handleMovementDir) {
					death.lookdir = pickdir;
					death.Squish (0.9f, 1.1f);
				}
				death.handleMovementDir = false;

				if (shouldPickup) {
					if (death.scon.ANIMNAME == "idle")
						death.Squish (1.15f, 0.85f);
					death.lookdir = pickdir;
					death.scon.LoadAnimation ("pruning");
					picktimer += Time.deltaTime;

					
					// After 0.75 s of pruning the head is taken. It is removed from heads and cur
					// is cleared, so the next Update moves to carrying.
					if (picktimer > 0.75f) {
						death.handleMovementDir = true;
						holding = dh.DeathPickup ();
						heads.RemoveAt (cur);
						cur = -1;
						holdingHead = true;
						death.scon.LoadAnimation ("idle");
						offsetvel = Random.insideUnitCircle * movespeed * 0.8f;
						death.sfx.DeathPickupHead ();

						Vector2 ppo = transform.position;
						Vector2 hlding = holding.transform.position;
						Vector2 pdir = hlding - ppo;
						for (int i = 0; i < 3; i++) {
							DPrtcls.Spawn(DPrtcls.Type.straightsweat, hlding + pdir.normalized * 0.22f, GameControls.player.scon, pdir.normalized * Random.Range(0.5f, 2f) + Vector2.up + Random.insideUnitCircle);
						}
					}
				} else {
					GameControls.ShowInputPromptJump (death.transform.position, false);
				}


			}			
			// The speed slows within one unit of the goal. When a pickup is armed a pull that
			// grows with distance is added, e.g. movespeed 2 at 0.3 away gives 0.6 + 0.15.
			v = go.normalized * movespeed * Mathf.Min (go.magnitude, 1) + go * (shouldPickup ? movespeed * 0.25f : 0);
			death.body.velocity = Vector2.Lerp (death.body.velocity, v + offsetvel, lerpspeed * Time.deltaTime);
		}
		else {
			// The head was destroyed, so the pruning and the target are reset.
			picktimer = 0;
			cur = -1;
		}
	}
	void HoldHead(){
		holding.item.physics.POSITION = death.CarryPosition ();
		holding.item.physics.VELOCITY = Vector2.zero;
	}
	float droptimer;
	void FlyToPlayer(){
		if (holding.item.ONPLAYER) {
			holding.item.physics.setAirRotation = true;
			holding.item.physics.SetWeight (3);
			holding = null;
			holdingHead = false;
		} else {
			Vector2 f = Vector2.zero;
            if (GameControls.player.HASHEAD)
            {
                // If the player already has a head, Death keeps the carried one for 0.5 s and then
                // lets it fall.
                if (droptimer > 0.5f)
                {
                    holding.item.physics.setAirRotation = true;
                    holding.item.physics.SetWeight(3);
                    holding = null;
                    holdingHead = false;
                }
                droptimer += Time.deltaTime;
            }
            else
            {
                droptimer = 0;
                Vector2 g = GameControls.player.POSITION - death.CarryPosition();
                // Adds 1.25 times the player's speed so Death can keep up with a moving player.
                f = g.normalized * movespeed + g.normalized * GameControls.player.plat.VELOCITY.magnitude * 1.25f;
            }
			death.body.velocity = Vector2.Lerp (death.body.velocity, f + offsetvel, lerpspeed * Time.deltaTime);
		}
		// Any pickup request made while carrying is dropped, so a new one needs a fresh
		// PickupHead.
		shouldPickup = false;
	}
}
