/*
 * Sets up a walking robot's animations and a second explosion point, then in Start creates its
 * torso child and hooks hurt and death sounds. Falling to 1 health makes its patrol panic and run
 * at speed 2.
 */
using UnityEngine;

public class RobotWalker : MonoBehaviour {
	public SCON scon;
	public EnemyBrain enemy;
	public PlatformerBrain plat;
	private PatrolBehaviour patrol;

	private RobotTorso torso;

	private RobotBase rb;

	private void Awake () {
		plat = GetComponent<PlatformerBrain>();
		enemy = GetComponent<EnemyBrain>();
		patrol = GetComponent<PatrolBehaviour>();
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("run", 102, 6, true);
		scon.AddAnimation("idle", 96, 6, true);

		rb = GetComponent<RobotBase>();
		rb.SetExtraExplosion(Vector3.up*1.5f, Vector3.down*0.5f);
	}
	private void Start () {
		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;

		GameObject g = new GameObject("torso");
		// Passing false keeps the new child at local origin, which RobotTorso.Setup then raises by
		// 0.84.
		g.transform.SetParent(transform, false);
		torso = g.AddComponent<RobotTorso>();
		torso.Setup(this);

		enemy.centerOffset = new Vector2(0, 1);
	}
	private void OnHurt() {
		enemy.sfx.RobotWalkerHurt();
		if (enemy.life.HEALTH == 1) {
			patrol.Panic();
			patrol.SetRunSpeed(2f);
		}
	}
	private void OnDeath() {
		enemy.sfx.RobotWalkerDeath();
	}
}
