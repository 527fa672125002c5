/*
 * Moves the robot king as a hovering walker by setting king.vel. Update does nothing until the
 * king first comes into camera view. It then sets ambience and footstep volumes from the player's
 * distance. While the king lives, LookForGround raycasts from each leg to pick leg animations and
 * adds lift, drop and leash forces into vel. That vel is combined with a random shake and a slow
 * random walk. After death, the king drifts back toward its start. Impact adds a knockback burst
 * that decays over time.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotKingWalking : MonoBehaviour {

	public LayerMask groundLayer;
	public List<AnimationBrain> legs = new List<AnimationBrain>();
	List<RanDir> legshakes = new List<RanDir>();
	RobotKing king;
	float walktimer = 0f;
	float idletimer = 0f;
	Vector2 vel;
	Vector2 rotationPosition;
	Vector2 startpos;
	RanDir shaking;
	RanDir walkingdir;
	float shakeamount;

	float speed;

	/// <summary>
	/// Below groundline + 2 (8) the king is pushed strongly upward.
	/// </summary>
	float groundline = 6;

	float stepTimer;
	bool wasOnScreen;
	SFX sfx;

	void Start () {
		king = GetComponent<RobotKing> ();
		shaking = gameObject.AddComponent<RanDir> ();
		shaking.SetSpeed (10);
		foreach (AnimationBrain b in legs) {
			RanDir mid = gameObject.AddComponent<RanDir> ();
			mid.SetSpeed (20);
			legshakes.Add (mid);
			b.scon.AddAnimation ("idle", 40, 6, true);
			b.scon.AddAnimation ("run", 46, 6, true);
			b.scon.AddAnimation ("jump", 52, 6, true);
			b.scon.SetSpritePositions (new Vector2 (0, -1));
		}
		walkingdir = gameObject.AddComponent<RanDir> ();
		walkingdir.SetSpeed (1f);
		rotationPosition = transform.position;
		startpos = transform.position;
	}

	void Update () {

		// Once the king has been seen, wasOnScreen stays true, so it keeps acting off-screen.
		if (!wasOnScreen && !CAM.ONSCREEN (transform.position, Vector2.one * 12)) {
			return;
		} else {
			wasOnScreen = true;
		}

		float distToPlayer = (transform.position - GameControls.player.transform.position).magnitude;
		// Volume falls 0.1 per unit of distance and reaches 0 at 10 units; at 4 units it is 0.6.
		float volume = 1 - distToPlayer * 0.1f;
		if (volume < 0) {
			volume = 0;
		}

		if (sfx == null) {
			// The ambience handle is obtained on the first active frame. Its volume is only
			// updated within 10 units, so beyond that it keeps its last value.
			sfx = king.sfx.RobotKingAmbience ();
		} else {
			if (distToPlayer < 10f)
				sfx.SOURCE.volume = volume * GameSettings.SETTINGS.SFX;
		}

		// stepTimer only counts down in LookForGround, once per running leg per frame. Step volume
		// is 0.15 at the player and about 0.05 at 20 units.
		if (stepTimer < 0) {

			if (distToPlayer < 30f) {
				king.sfx.RobotKingStep ((1f - distToPlayer * 0.0333f) * 0.15f);
			}
			stepTimer = Random.Range (0.25f, 0.5f);

		}

		if (king.life.DEAD) {
			foreach (AnimationBrain b in legs) {
				b.scon.LoadAnimation ("jump", true);
			}
			Vector2 pos = transform.position;
			Vector2 tp = startpos - pos;
			// When dead, steers toward startpos at speed 4.
			king.vel = Vector2.Lerp (king.vel, tp.normalized * 4, 3 * Time.deltaTime);
		} else {
			LookForGround ();
			
			// f rises 0.5 per point of lost health: 0.5 at full health and 1.5 after losing 2.
			float f = 0.5f + (king.life.MAXHEALTH - king.life.HEALTH) * 0.5f;
			
			// Walks only while walkingdir points downward. Speed is the clamped negative y times
			// f.
			speed = Mathf.Clamp (-walkingdir.DIR.y, 0, 1) * f;
			king.vel = vel + shaking.Dir (2, 1) * shakeamount + walkingdir.Dir (3, 1) * speed;
			// vel and shakeamount decay toward zero, so an Impact wears off in about a second.
			vel = Vector2.Lerp (vel, Vector2.zero, 6 * Time.deltaTime);
			shakeamount = Mathf.Lerp (shakeamount, 0, 3 * Time.deltaTime);
		}

	}

	public void Impact(Vector2 pos, float force)
	{
		
		Vector2 mid = transform.position;
		Vector2 kek = mid - pos;
		
		// Pushes the king away from pos at speed force and shakes it by the same amount.
		vel = kek.normalized * force;
		shakeamount = force;
		
	}

	void LookForGround() {
		
		float reach = 4;
		float closest = 666;

		Vector2 pos = transform.position;
		// Offset toward the lagging rotationPosition, capped at length 1. It tilts the leg rays
		// and the body.
		Vector2 surface = rotationPosition - pos;
		if (surface.magnitude > 1) {
			surface.Normalize ();
		}

		for (int i = 0; i<legs.Count; i++) {
			Vector2 p = (Vector2)legs [i].transform.position;
			Vector2 dir = (Vector2.down + surface).normalized;
			float dist = 666;
			RaycastHit2D hit = Physics2D.Raycast (p, dir, reach, groundLayer);
			if (hit.collider) {
				dist = hit.distance;
				if (closest > hit.distance) {
					closest = hit.distance;
				}
			}
			// A leg with no hit keeps dist 666, so it counts as airborne and plays jump. The
			// sprite drops 0.4 per unit of distance, capped at 1.
			if (dist > 2) {
				legs [i].scon.LoadAnimation ("jump", true);
			} else if (Mathf.Abs (king.vel.x) > 0.05f) {
				legs [i].scon.LoadAnimation ("run", true);
				stepTimer -= Time.deltaTime;
			} else {
				legs [i].scon.LoadAnimation ("idle", true);
			}
			legs [i].scon.SetSpritePositions (new Vector2 (0, -Mathf.Clamp (dist * 0.4f, 0, 1)));
		}
		
		//movement
		if (transform.position.y < groundline + 2) {
			vel = Vector2.Lerp (vel, Vector2.up * 12, 12 * Time.deltaTime);
		} else {
			// Above the band, keeps the nearest ground between 1 and 1.75 units below.
			if (closest < 1f) {
				vel = Vector2.Lerp (vel, Vector2.up * 6, 6 * Time.deltaTime);
			}
			if (closest > 1.75f) {
				vel = Vector2.Lerp (vel, Vector2.down * 12, 12 * Time.deltaTime);
			}
		}
		
		Vector2 tpos = startpos - pos;
		
		float distth = 5;
		
		// Leash: more than 5 units from the start on x pulls back toward speed 1.
		if (tpos.x > distth) {
			vel = Vector2.Lerp (vel, Vector2.right, 6 * Time.deltaTime);
		}
		if (tpos.x < -distth) {
			vel = Vector2.Lerp (vel, Vector2.left, 6 * Time.deltaTime);
		}
		
		//rotation movement
		
		Vector2 mid = (Vector2.up - surface * 0.25f).normalized;
		// Subtracting 90 makes a straight-up vector give zero rotation.
		float poopie = Mathf.Atan2 (mid.y, mid.x) * Mathf.Rad2Deg - 90;
		transform.rotation = Quaternion.Euler (0, 0, poopie);

		float distance = Mathf.Clamp (closest, 0f, 3f);
		
		// rotationPosition catches up at 3 when on the ground and at 12 when 3 or more units up,
		// including when no ray hits.
		float rotatingspeed = 3 + distance * 3;
		
		rotationPosition = Vector2.Lerp (rotationPosition, transform.position, rotatingspeed * Time.deltaTime);
	}
}
