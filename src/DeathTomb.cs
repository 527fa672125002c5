/*
 * Turns an enemy into a tomb that breaks instead of dying. On death it is revived, made invincible
 * and unboppable. Its boppable child hitboxes are removed, except the ones listed in hitboxes. The
 * broken animation and sound then play. Update repeats the revive every frame after that, so the
 * object stays in the scene.
 */
using UnityEngine;
public class DeathTomb : MonoBehaviour {

	public EnemyHitbox[] hitboxes; // constant hitboxes
	public EnemyHitbox[] allhitboxes;

	SCON scon;
	EnemyBrain enemy;
	SoundEffectsBank sfx;

	bool dead;

	void Start(){
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("broken",22,6,true);
		scon.AddAnimation("idle",16,6,true);

		enemy = GetComponent<EnemyBrain>();

		// Collected from all children at Start, while hitboxes is filled in from outside.
		allhitboxes = GetComponentsInChildren<EnemyHitbox>();

		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;

		sfx = enemy.sfx;
	}
	void Update(){
		scon.SetSpritePositions( new Vector2(0,.6f), -1 );

		if ( dead ){
			// Runs every frame once dead, so invincibility and the unboppable state are reapplied.
			enemy.life.ComeBackToLife(1);
			enemy.life.invincible = true;
			enemy.isboppable = false;
		}
	}

	void OnHurt(){
		sfx.DeathTombHurt();
	}
	void OnDeath(){
		dead = true;

		enemy.life.ComeBackToLife(1);
		enemy.life.invincible = true;
		enemy.isboppable = false;

		// These are made unboppable before the destroy loop below, so they survive it.
		foreach ( EnemyHitbox hitbox in hitboxes ){
			hitbox.boppable = false;
		}

		for ( int i = 0, l = allhitboxes.Length; i < l; i ++ ){
			// Entries can already be destroyed, so each one is null-checked before use.
			if ( allhitboxes[i] != null )
			if ( allhitboxes[i].boppable ){
				Destroy( allhitboxes[i].gameObject );
			}
		}

		scon.LoadAnimation("broken",true);
		sfx.DeathTombDeath();
	}
}
