/*
 * Gives a bullet the rifle sprite and hit handling. A wall or the first enemy hit ends the bullet,
 * and the hit enemy is pushed 4 units along the bullet's direction.
 */
using UnityEngine;

public class RifleBullet : MonoBehaviour {

	private Bullet b;

	// Use this for initialization
	void Start () {
		b = GetComponent<Bullet>();
		b.scon.AddAnimation("idle",86,6,true);
		b.OnHitWall += Wall;
		b.OnHitSubject += Enemy;
		if (b.gun != null){
			b.gun.MuzzleFlare();
		}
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
			eb.Push(b.velocity.normalized * 4f);
		}
	}
}
