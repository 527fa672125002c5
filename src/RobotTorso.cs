/*
 * Builds a separate torso sprite for a walking robot and keeps it attached each frame. Its rest
 * offset is rotated by the walker's tilt, mirrored with facing direction, and jittered faster as
 * health drops, leaning against ground velocity. While the walker's life flashes, the torso shows
 * the flash colour instead of flickering.
 */
using UnityEngine;

public class RobotTorso : MonoBehaviour {
	private LifeShit lifeshit;
	private RobotWalker robot;
	private RobotBase rb;
	private SCON scon;

	private Vector2 offset;

	private Vector2 startpos;

	private Vector2 draggingvelocity;

	private float angle;
	private float dist;

	private float janktimer;
	/// <summary>
	/// Must be called right after the component is added, before its first Update, since Update
	/// reads every field set here.
	/// </summary>
	public void Setup(RobotWalker robot) {
		this.robot = robot;
		rb = robot.GetComponent<RobotBase>();
		transform.localPosition += new Vector3(0f, 0.84f, 0f);
		startpos = transform.localPosition;
		scon = AnimationBrain.CreateScon(gameObject, "bigsprites3", true, true);
		scon.AddAnimation("idle", 56, 6, true);

		scon.SetSpritePositions(robot.scon.SpritePosition(0));

		scon.FLICKER.myColor = FlickeringColor.GameColors.ENEMY;
		lifeshit = robot.GetComponent<LifeShit>();
	}
	private void Update () {
		SetPosition();
		GetJanky();
		SetColors();
		scon.SetSpritePositions(rb.SPRITEPOS);
	}
	private void SetColors() {
		scon.FLICKER.active = !lifeshit.FLASHING;
		if (lifeshit.FLASHING) {
			scon.FLICKER.active = false;
			scon.SetColors(lifeshit.flashcolor);
		}
	}
	private void SetPosition() {
		// With the walker's rotation pointing straight up, tilt is pi and angle is -pi/2, so the
		// torso lands back at its rest offset (0, 0.84).
		angle = Mathf.Atan2(-startpos.y, -startpos.x);
		dist = startpos.magnitude;
		Vector2 tiltvec = robot.scon.ROTATION.normalized;
		float tilt = Mathf.Atan2(tiltvec.x, -tiltvec.y);

		transform.localPosition = new Vector2(Mathf.Cos(angle + tilt), Mathf.Sin(angle + tilt))*dist + offset;
		Vector2 s = new Vector2(robot.plat.LOOKDIR, 1f);
		scon.SetScaleFully(s.x, s.y);

		scon.SetRotationTarget(robot.scon.ROTATION + offset, 0.2f);
	}
	private void GetJanky() {
		// Damage speeds the jitter: on 2 of 4 health the timer runs 1.5 times as fast.
		janktimer += Time.deltaTime*(1f + (lifeshit.MAXHEALTH - lifeshit.HEALTH)*0.25f);
		if (robot.plat.GROUNDED && robot.plat.moving) {
			draggingvelocity = Vector2.Lerp(draggingvelocity, robot.plat.VELOCITY, 12f*Time.deltaTime);
			// Subtracting the eased velocity makes the torso lag behind the walking body.
			offset = new Vector2(Mathf.Cos(janktimer*20.5125f)*0.05f, Mathf.Sin(janktimer*34.4124f)*0.075f) - draggingvelocity*0.025f;
		}
		else {
			draggingvelocity = Vector2.Lerp(draggingvelocity, Vector2.zero, 1f*Time.deltaTime);
			offset = new Vector2(Mathf.Cos(janktimer*10.5125f)*0.025f, Mathf.Sin(janktimer*6.4124f)*0.05f) - draggingvelocity*0.05f;
		}
	}
}
