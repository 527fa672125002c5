/*
 * Shared robot behaviour: at 1 health below maximum the robot smokes, starts a smoking loop, and
 * hurts itself with explosions once that loop has run for more than 3 seconds. Spectrum energy
 * from the loop accumulates into a sum that shakes the offset exposed as SPRITEPOS, which other
 * robot scripts read each frame. Optional panic mode adds exclamation marks and panic sounds every
 * 0.2 seconds while smoking. Death spawns explosions at the body plus an offset and, if set, at a
 * second child point.
 */
using UnityEngine;

public class RobotBase : MonoBehaviour {

	public Vector2 spriteOffset = Vector2.zero;

	private EnemyBrain enemy;

	private float smoketimer = 0f;

	private bool wasSmoking;

	private float[] sfxData;
	private float sum;

	private float smokeTimer = 0f;
	
	public SFX smokeLoop = null;
	public Vector2 SPRITEPOS {
		get { return spritepos; }
		set { spritepos = value; }
	}
	private Vector2 spritepos;
	
	private void Start () {
		enemy = GetComponent<EnemyBrain>();
		enemy.skulltype = EnemyBrain.SkullType.robot;
		enemy.life.OnDeath += OnDeath;
		scons = GetComponentsInChildren<SCON>();
		sfxData = new float[64];
		GetComponent<LifeShit>().robot = true;
	}
	public bool smokepanic;
	private SCON[] scons;
	private bool createdPanicSounds;
	private float smokepanictimer;
	public bool SMOKING {
		// Exactly 1 health on a robot whose maximum is above 1; a robot with maximum 1 does not
		// smoke.
		get { return enemy.life.HEALTH < enemy.life.MAXHEALTH && enemy.life.HEALTH == 1; }
	}
	private void Update () {
		if (SMOKING) {
			Smoke();
			if (smokepanic) {
				smokepanictimer += Time.deltaTime;
				// Subtracting 0.2 rather than zeroing keeps a steady 0.2-second cadence across
				// uneven frames.
				if (smokepanictimer > 0.2f) {
					smokepanictimer -= 0.2f;
					DPrtcls.Spawn(DPrtcls.Type.exclamationPoint, transform.position, enemy.scon, Vector2.up);
					if (Random.Range(0, 100) < 70)
						enemy.sfx.RobotPanic(smokeTimer*0.15f);
				}
			}
		}

		if (smokeLoop != null) {
			// The loop pauses while the robot is offscreen.
			if (!CAM.ONSCREEN(transform.position, Vector2.one)) {
				smokeLoop.PAUSE();
			}
			else {
				smokeLoop.RESUME();
			}
			smokeTimer += Time.deltaTime;
			smokeLoop.SOURCE.GetSpectrumData(sfxData, 0, FFTWindow.Triangle);
			// The sum is only ever added to here, so the shake builds up as the loop plays.
			for (int i = 0; i < sfxData.Length; i++) {
				sum += sfxData[i];
			}
			if (smokeTimer > 3) {
				Explode();
			}
		}
	}
	private void LateUpdate() {
		// Amplitude is 0.05 times the sum capped at 1, so the shake peaks at 0.05 units while its
		// phase keeps moving faster as the sum grows.
		spritepos = new Vector2(Mathf.Sin(sum*10.34124f), Mathf.Cos(sum*11.344124f))*0.05f*Mathf.Min(sum, 1f) + spriteOffset;
	}
	
	UnityEngine.Transform extraExplosion = null;
	UnityEngine.Vector2 explosionOffset;
	public void SetExtraExplosion(Vector2 p, Vector2 reg) {
		if (extraExplosion == null) {
			GameObject g = new GameObject("splosionTransform");
			g.transform.SetParent(transform);
			g.transform.localPosition = new Vector3(0, 1, 0);
			extraExplosion = g.transform;
		}
		// p is local to this robot and reg shifts every explosion placed at the body.
		extraExplosion.localPosition = p;
		explosionOffset = reg;
	}
	private void OnDeath() {
		Vector2 explosionpos = transform.position;
		explosionpos += explosionOffset;
		DPrtcls.Spawn(DPrtcls.Type.smallexplosion, explosionpos, enemy.scon);
		if (extraExplosion != null) {
			Vector2 explode2 = extraExplosion.position;
			DPrtcls.Spawn(DPrtcls.Type.bigexplosion, explosionpos, enemy.scon);
			DPrtcls.Spawn(DPrtcls.Type.smallexplosion, explode2, enemy.scon);
			DPrtcls.Spawn(DPrtcls.Type.bigexplosion, explode2, enemy.scon);
		}

		if (smokeLoop != null)
			smokeLoop.STOP();

	}

	private void Explode() {
		enemy.Hurt();
		Vector2 explosionpos = transform.position;
		DressingSpawner.PLEASE.Explosion(explosionOffset + explosionpos);

		if (extraExplosion != null) {
			DressingSpawner.PLEASE.Explosion(extraExplosion.position);
		}
	}
	private void Smoke() {
		smoketimer -= Time.deltaTime;
		if (smoketimer < 0f) {
			ParticleBank.SPAWN.RobotSmoke(enemy.POSITION);
			smoketimer = Random.Range(0.1f, 0.2f);
			// The loop sound and its 3-second fuse start only on the first smoke puff.
			if (!wasSmoking) {
				smokeLoop = enemy.sfx.RobotSmoking();
				smokeTimer = 0f;
				wasSmoking = true;
			}
		}
	}
}
