/*
 * Sets up a shooting robot's idle animation and hurt and death sounds; its Shoot helper fires
 * toward the player through the shooting behaviour.
 */
using UnityEngine;

public class ShootRobot : MonoBehaviour {
	private SCON scon;
	private PlatformerBrain plat;
	private ShootingBehaviour shooting;
	private EnemyBrain enemy;

	private void OnHurt() {
		enemy.sfx.RobotShooterHurt();
	}
	private void OnDeath() {
		enemy.sfx.RobotShooterDeath();
	}
	private void Start () {
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 0, 6, true);
		plat = GetComponent<PlatformerBrain>();
		shooting = GetComponent<ShootingBehaviour>();
		enemy = GetComponent<EnemyBrain>();

		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;
	}
	private void Update () {
	
	}
	private void Shoot(Vector2 dir) {
		shooting.Shoot(shooting.ToPlayer(true));
	}
}
