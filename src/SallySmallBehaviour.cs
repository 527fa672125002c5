/*
 * Steers a small swimming companion that trails the player, reacts when the player recovers from
 * being wrecked, and briefly chases a ball. Update watches the player's WRECKED flag and then
 * calls Movement. Movement picks a follow point, eases the physics velocity toward it, and drives
 * the swim or idle animation, facing, flips and flap sounds. SallyBall calls GetBall to override
 * the follow point for half a second.
 */
using UnityEngine;

public class SallySmallBehaviour : MonoBehaviour {

	private IntroLevel intro;

	public bool INSPECTING { get { return scon.ANIMNAME == "idle"; } }

	public PhysicsObject phys;
	public SCON scon;

	private float angle;
	private int lookdir;
	private SoundEffectsBank sfx;
	private float flapsoundtimer;

	private bool playerRekt;

	private Vector2 followPos;
	private bool faceplayer;

	private float flapsounddelay = 0.25f;
	private CameraBrain cambrain;

	private Vector2 ballpos;
	private float ballplaytime;
	private float flipDelay;
	
	void Start () {
		sfx = GetComponent<SoundEffectsBank>();
		if (sfx == null){
			sfx = gameObject.AddComponent<SoundEffectsBank>();
		}
		intro = FindObjectOfType<IntroLevel>();
		phys = GetComponent<PhysicsObject>();
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("swim", 0, 6);
		scon.AddAnimation("idle", 6, 6);

		scon.SetSpritePositions(new Vector2(-0.9f, 0), -1);

		lookdir = 1;
	}
	
	void Update () {
		// playerRekt still holds last frame's value here, so the bubble fires on the frame WRECKED
		// turns from true to false. A roll of 0 from Random.Range(0, 6) keeps xface.
		if (playerRekt != GameControls.player.WRECKED){
			if (playerRekt){
				SpeechSubjectBubble.SpeechBubbleType bubble = SpeechSubjectBubble.SpeechBubbleType.xface;
				switch (Random.Range(0, 6)){
				case 1:
					bubble = SpeechSubjectBubble.SpeechBubbleType.dface;
					break;
				case 2:
					bubble = SpeechSubjectBubble.SpeechBubbleType.pface;
					break;
				case 3:
					bubble = SpeechSubjectBubble.SpeechBubbleType.dotface;
					break;
				case 4:
					bubble = SpeechSubjectBubble.SpeechBubbleType.dots;
					break;
				case 5:
					bubble = SpeechSubjectBubble.SpeechBubbleType.love;
					break;
				}
				ParticleBank.SPAWN.SpeechBubble(scon, bubble);
				sfx.SallySpeak(2);
			}			
		}
		playerRekt = GameControls.player.WRECKED;

		angle += Time.deltaTime;
		Vector2 dir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		Movement();
	}

	void Movement(){
		float spd = 1;
		Vector2 vel = Vector2.zero;
		Vector2 offset = new Vector2(0, 9) + new Vector2(5, 0);
		offset.x *= GameControls.player.plat.LOOKDIR;

		Vector2 playerpos = GameControls.player.POSITION;
		float plydist = (playerpos - phys.POSITION).magnitude;

		Vector2 diff = (playerpos - phys.POSITION) * 0.5f;
		if (diff.magnitude > 8){
			diff = diff.normalized*8;
		}
		Vector2 target = playerpos - diff;


		if (cambrain == null){
			cambrain = FindObjectOfType<CameraBrain>();
		}

		if (intro != null && intro.InFlowerField(playerpos)){
			playerpos.x = intro.FlowerStart();
			offset = Vector2.up * 4;
			print ("in flowers yo");
		}


		offset = new Vector2(-16, 11);
		Vector2 followTarget = playerpos + offset;
		// The follow point sits at (-16, 11) from the player and only moves when the new one is
		// more than 2 units away, so small player movements leave the target still.
		if ((followTarget-followPos).magnitude > 2){
			followPos = followTarget;
		} else {
			followTarget = followPos;
		}


		Vector2 dir = followTarget - phys.POSITION;
		float raydist = dir.magnitude;
		Vector2 flrdir = GameControls.player.POSITION - followTarget;
		// Casts from the follow point toward the player on the surface mask, as far as Sally is
		// from that point. With no hit, the target is pulled in to the player plus (-4.8, 3.3).
		RaycastHit2D ray = Physics2D.Raycast(followTarget, flrdir.normalized, raydist, (int)GameSettings.SETTINGS.surfacemask);
		if (ray.collider == null){
			followTarget = playerpos + offset*0.3f;
			dir = followTarget - phys.POSITION;
			raydist = dir.magnitude;
		}

		// Desired speed is a quarter of the distance, capped at 1: 2 units away gives 0.5, and 4
		// or more gives 1.
		dir = dir.normalized*Mathf.Min(1, raydist * 0.25f);

		vel = dir;

		faceplayer = raydist < 1;

		// While a ball hand-off is active, she heads straight for the ball's last reported
		// position at unit speed.
		if (ballplaytime > 0){
			ballplaytime -= Time.deltaTime;
			Vector2 dir2 = ballpos - phys.POSITION;
			vel = dir2.normalized;
		}

		// Velocity eases toward seven times the desired direction at a rate of spd per second
		// instead of snapping.
		phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, vel*7, spd * Time.deltaTime);
		if (vel.magnitude>0.1f){
			scon.LoadAnimation("swim");
			if (faceplayer){
				vel = GameControls.player.POSITION - phys.POSITION;
			}
			// A perpendicular of the travel direction is used as the rotation target.
			Vector2 rot = new Vector2(-vel.y, vel.x);
			scon.SetRotationTarget(rot, 0.05f);

			Flipping(vel.x);

			flapsoundtimer += Time.deltaTime;
			// The flap interval shrinks with speed: at rest it is 0.25 * 1.25 = 0.3125 s, and at
			// speed 4 or more it is 0.25 * 0.5 = 0.125 s.
			float modi = 1.25f - Mathf.Clamp01(phys.VELOCITY.magnitude*0.25f)*0.75f;
			if (flapsoundtimer > (flapsounddelay*modi) && !GameControls.CINEMATIC){
				sfx.SallyFlap();
				flapsoundtimer = 0;
			}
		} else {
			scon.LoadAnimation("idle");
		}
	}

	public void GetBall(Vector2 pos){
		ballplaytime = 0.5f;
		ballpos = pos;
	}


	/// <summary>
	/// Facing changes at most once per random 0.5 to 3 s wait, toward the sign of f. Each change
	/// squashes the sprite before scaling back to full size in the new direction.
	/// </summary>
	private void Flipping(float f){
		flipDelay-=Time.deltaTime;
		if (flipDelay < 0){
			flipDelay = Random.Range(0.5f, 3f);
			int l = lookdir;
			if (lookdir < 0 && f > 0){
				lookdir = 1;
			}
			if (lookdir > 0 && f < 0){
				lookdir = -1;
			}
			if (lookdir != l){
				scon.SetScale(1.1f, lookdir * 0.6f);
				scon.SetScaleTarget(1, lookdir, -1);
			}
		}
	}

	private void PlayerBopping(){
		if (GameControls.player.plat.VELOCITY.y < 0 && !GameControls.player.plat.GROUNDED && GameControls.OnPlayer(gameObject, 1)){
			phys.VELOCITY += Vector2.down * 10;
			ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.happy);
			GameControls.player.plat.VELOCITY = Vector2.up*10;
			GameControls.player.plat.CANDOUBLEJUMP = true;
			DPrtcls.Spawn(DPrtcls.Type.sweat, transform.position, scon, Vector2.up*0.5f);
		}
	}

}
