/*
 * A detachable armour plate on the robot king with 3 health. Each hurt plays a sound, sprays
 * particles and reports the hit position to the king. On death it pops off, and if it covers a
 * crack it exposes it, drops a rune, hurts the king and reports the drop. Update keeps hurting it
 * once the king is dead or the level is black and white.
 */
using UnityEngine;

public class RobotKingHatch : MonoBehaviour {

	RobotKing king;
	public RobotKingCrack underMyCover;
	PhysicsObject phys;
	SCON scon;
	LightCreator lights;
	LifeShit life;
	RobotKingSprite sprite;
	SoundEffectsBank sfx;
	float hurttimer;

	// Use this for initialization
	void Start () {
		sfx = gameObject.AddComponent<SoundEffectsBank> ();
		king = GetComponentInParent<RobotKing> ();
		phys = GetComponent<PhysicsObject> ();
		scon = GetComponentInChildren<SCON> ();
		lights = GetComponent<LightCreator> ();
		life = GetComponent<LifeShit> ();
		life.SetHealth (3);
		sprite = GetComponent<RobotKingSprite> ();
		life.OnDeath += OnDeath;
		life.OnHurt += OnHurt;
	}
	
	// Update is called once per frame
	void Update () {
		if (phys.Active) {
			lights.Dim ();
		}

		// Takes the flicker colour only while not STUNNED, and PopOff stuns it.
		sprite.getColor = !life.STUNNED;

		if (king.life.DEAD && !life.DEAD) {
			life.Hurt (Random.insideUnitCircle);
		}
		if (LevelSettings.SETTINGS.blackAndWhite && !life.DEAD) {
			life.Hurt (Random.insideUnitCircle);
		}
	}

	void OnDeath () {
		// The local position is passed as the direction, so only the sign and size of its
		// normalized x reach phys.PopOff, sending the plate away from the king's centre sideways.
		PopOff (transform.localPosition);
	}

	void OnHurt () {
		sfx.RobotBossHurt ();
		for (int i = 0; i < 3; i++) {
			DPrtcls.Spawn (DPrtcls.Type.blood, transform.position, scon, Random.insideUnitCircle);
			DPrtcls.Spawn (DPrtcls.Type.sweat, transform.position, scon, Random.insideUnitCircle);
			DPrtcls.Spawn (DPrtcls.Type.spark, transform.position, scon, Random.insideUnitCircle);
		}
		king.HatchHit (transform.position);
	}

	void PopOff(Vector2 dir) {
		
		if (underMyCover != null) {
			underMyCover.exposed = true;
			// The rune appears half a unit outward from the hatch, along its local offset from the
			// king.
			king.dress.Spawn (king.dress.rune, (Vector2)(transform.position + transform.localPosition.normalized * 0.5f), true);
			king.Hurt ();
			sfx.RobotKingDropHatch ();
			king.DropHatch (transform.position);
		}
		
		// After popping off, the plate stops following the king's rotation and moves to layer 18.
		sprite.getRotation = false;
		phys.PopOff (dir.normalized.x, 1);
		gameObject.layer = 18;
		life.Stun ();

	}
}
