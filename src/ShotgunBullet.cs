/*
 * Works like the rifle bullet but is set up in Awake. Each enemy hit ends the bullet and pushes
 * the enemy 8 units along the bullet's direction.
 */
using UnityEngine;

public class ShotgunBullet : MonoBehaviour {

	private Bullet b;

	// Use this for initialization
	void Awake () {
		b = GetComponent<Bullet>();
		b.scon.AddAnimation("idle",86,6,true);
		b.OnHitWall += Wall;
		b.OnHitSubject += Enemy;
		b.gun.MuzzleFlare();
	}

	void Update(){
		b.RegularEnemyCheck();
	}

	private void Wall(GameObject s){
		b.WallHit(s);
		b.Die();
	}

	private void Enemy(GameObject s){
		b.EnemyHit(s, true);
		b.Die();
		EnemyBrain eb = GameControls.EnemyIn(s);
		if (eb != null){
			eb.Push(b.velocity.normalized * 8f);
		}
	}
}
