/*
 * Runs a ball that the player bounces toward Sally and Sally knocks back, counting face hits along
 * the way. Update handles player bounces, the hand-off to Sally once she is found, and air time.
 * Collision callbacks from the PhysicsObject are routed into either a face hit or a ground hit.
 * Face hits raise bops and set the whale face's emotion; a ground hit spends the count, and nine
 * face hits before landing turn the ball into an ankh. Pressing F triggers a face hit directly.
 */
using UnityEngine;

public class SallyBall : MonoBehaviour {

	private SCON scon;
	private PhysicsObject phys;
	private DressingSpawner dress;
	private WhaleFace face;
	private SallyMeetingBrain meet;
	private SoundEffectsBank sfx;
	private SallySmallBehaviour sally;
	private float lookforSally;
	private bool sallysball;
	private int bops;
	private int neededbops = 9;
	private float airtime;
	private bool WITHSALLY { get { return sally != null; } }

	
	void Start () {
		sfx = gameObject.AddComponent<SoundEffectsBank>();
		dress = FindObjectOfType<DressingSpawner>();
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 150, 6);
		phys = GetComponent<PhysicsObject>();
		phys.OnCollision+=OnHitSally;
		// Sally is looked up once, 0.25 s after Start; if none exists then, the ball never
		// searches again.
		lookforSally = 0.25f;
	}

	void Update () {
		if (Input.GetKeyDown("f")){
			BallHitsFace();
		}
		if (GameControls.OnPlayer(gameObject, 0.6f)){
			Player p = GameControls.player;
			Vector2 v = p.plat.VELOCITY;
			// Launches only when the ball is not already rising fast and the player is airborne
			// and moving up. For player velocity (2, 8) the ball gets (2.5, 14).
			if (phys.VELOCITY.y < 0.5f && v.y > 0 && !p.plat.GROUNDED){
				phys.VELOCITY = new Vector2(v.x * 1.25f, v.y * 1.75f);
				BallGetsPushed();
				sallysball = true;
				sfx.SallyBallPlayerBounce();
			}
		}
		
		if (WITHSALLY){
			if (sallysball){
				float dist = (sally.transform.position - transform.position).magnitude;
				// When the ball is close to Sally and not rising fast, she knocks it up at speed
				// 10 with a random sideways speed in [-7, 7]. The ball then stops being hers until
				// the player bounces it again.
				if (dist < 1.8f && phys.VELOCITY.y < 1){
					float speed = 7;
					phys.VELOCITY = new Vector2(Random.Range(-speed, speed), 10);
					BallGetsPushed();
					sallysball = false;
					sfx.SallyBallSallyBounce();
				} else if (dist < 7 && !phys.GROUNDED){
					// When the ball is farther out and in the air, Sally is told where it is so
					// she swims toward it for a while.
					sally.GetBall(transform.position);
				}
			}
		} else if (lookforSally > 0){
			lookforSally -= Time.deltaTime;
			if (lookforSally <= 0){
				sally = FindObjectOfType<SallySmallBehaviour>();
			}
		}
		if (phys.GROUNDED){
			airtime = 0;
		} else {
			airtime += Time.deltaTime;
		}
	}

	private void OnHitSally(){
		Vector2 pdif = GameControls.player.POSITION;
		Vector2 tdif = transform.position;
		// A face hit needs a collision normal pointing strongly toward -x and the ball more than
		// one unit above the player. Otherwise, a mostly upward normal counts as a ground hit.
		if (phys.onCollisionNormal.x < -0.77f && pdif.y+1 < tdif.y){
			BallHitsFace();
		} else if (phys.onCollisionNormal.y > 0.77f){
			BallHitsGround();
		}
	}

	private void BallHitsFace(){
		bops++;

		for (int i = 0; i < Mathf.Clamp(bops, 0, 10); i++){
			DPrtcls.Spawn(DPrtcls.Type.sweat, transform.position, scon, Random.insideUnitCircle);
			DPrtcls.Spawn(DPrtcls.Type.blood, transform.position, scon, Random.insideUnitCircle);
		}


		scon.SetRotationFully(phys.onCollisionNormal);
		scon.SetScale(1.15f, 0.85f);
		if (face == null){
			face = FindObjectOfType<WhaleFace>();
		}
		if (face != null){
			int r = Random.Range(0,4);
			// With neededbops at 9, the bands are: 1 to 2 idle, 3 to 5 surprised, 6 to 8 happy, 9
			// or more happySurprised.
			if (bops < neededbops/3){
				face.emotions = WhaleFace.SallyEmotions.idle;
			} else if (bops < (neededbops/3)*2){
				face.emotions = WhaleFace.SallyEmotions.surprised;
			} else if (bops < neededbops){
				face.emotions = WhaleFace.SallyEmotions.happy;
			} else {
				face.emotions = WhaleFace.SallyEmotions.happySurprised;
			}
			face.LoadEmotion();
			if (meet == null){
				meet = FindObjectOfType<SallyMeetingBrain>();
			}
			if (meet != null){
				meet.TalkAfter(0.5f);
			}
		}	
	}

	private void BallHitsGround(){
		if (bops > 0){
			for (int i = 0; i < Mathf.Clamp(bops, 0, 10); i++){
				DPrtcls.Spawn(DPrtcls.Type.sweat, transform.position, scon, Random.insideUnitCircle);
				DPrtcls.Spawn(DPrtcls.Type.blood, transform.position, scon, Random.insideUnitCircle);
			}

			// Spreads one blob per hit around a circle in steps of 2π/9, starting straight up, so
			// nine hits close the circle.
			for (int i = 0; i < bops; i++){
				float amt = Mathf.PI*4/neededbops;
				Vector2 v = Vector2.zero;
				float a = i*amt;
				v += new Vector2(Mathf.Sin(a*0.5f), Mathf.Cos(a*0.5f));
				DPrtcls.Spawn (DPrtcls.Type.blobsweat, transform.position, scon, v);
			}
			
			// Destroy takes effect at frame end, so the reset and the sound check below still run.
			if (neededbops <= bops){
				dress.Spawn(dress.ankh, transform.position, true);
				Destroy(gameObject);
			}
			bops = 0;

			scon.SetRotationFully(phys.onCollisionNormal);
			scon.SetScale(1.15f, 0.85f);
			
		}

		// The landing sound plays only after more than 0.5 s airborne and above speed 1.2 (speed/6
		// > 0.2), and its volume argument is that ratio.
		if (airtime > 0.5f){
			float sc = phys.VELOCITY.magnitude/6;
			if (sc > 0.2f){
				sfx.SallyBallHitGround(sc);
			}
		}
	}


	private void BallGetsPushed(){
		scon.SetScale(1.15f, 0.85f);
		scon.SetRotationFully(Vector2.up);
	}

}
