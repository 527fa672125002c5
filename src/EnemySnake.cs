/*
 * Runs a snake that carries enemies in. The head flies from 100 units beyond the drop point toward
 * it, and a timer eases from 0 to 1 along the way. At the end it releases the prepared enemy and
 * then eases back out. Fifty body segments each sample the same path at a lagged timer, so they
 * trail behind the head. The spawner keeps at most 2 live enemies. While idle it asks
 * EnemySpawnBrain for the next subject and drop point every 1.5 s.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySnakeSpawner : MonoBehaviour {

	public GameObject bodypart;
	[HideInInspector]
	public SCON scon;

	GameObject subject;

	Vector2 start;
	Vector2 end;

	Vector2 pos;
	Vector2 dir;

	float timer;
	public float TIMER { get{ return timer; } }

	List<EnemyBrain> enemies = new List<EnemyBrain>();

	float sine;
	public float sinespeed;

	float spawntimer;
	float spawnDelay = 1.5f;
	int enemyLimit = 2;

	public bool ISACTIVE {
		get { return timer > .005f; }
	}
	public bool ISSPAWNING {
		get { return subject != null && !spawned; }
	}

	bool spawned;

	public float wobbleAmount = 4f;

	void Start(){
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle",18,6,true);
		scon.SetSpritePositions( new Vector2(0,.32f), -1 );

		// Starting as spawned keeps the head retreating until PrepareSpawn finds a subject.
		spawned = true;

		Setup( transform.position );

		spawntimer = Random.Range(0,spawnDelay);

		// Segment lags run from 0.01 to 0.50 of the timer, so the tail reaches the end point last.
		for ( int i = 0; i < 50; i ++ ){
			EnemySnakeBody part = ((GameObject)Instantiate( bodypart, transform.position, Quaternion.identity )).GetComponent<EnemySnakeBody>();
			float mod = i+1;
			part.Setup( this, mod / 100 );
			part.transform.SetParent(transform);
		}
	}

	void Update(){
		if ( spawned || GameControls.CINEMATIC  || GameControls.player.life.DEAD ){
			// While retreating, the easing step is (1.2 - timer) × 9 × dt: 1.8·dt near timer 1,
			// rising to 10.8·dt near 0.
			timer = Mathf.SmoothStep( timer, 0, (1.2f - timer) * Time.deltaTime * 9 );
		} else timer = Mathf.SmoothStep( timer, 1, Time.deltaTime*6 );

		pos = CalcPosition();
		transform.position = pos;

		// Comparing with a point slightly earlier on the path gives the heading used to rotate the
		// head.
		dir = pos-CalcPosition(.01f);

		if ( dir.magnitude > .01f )
			scon.SetRotationTarget( dir, .2f );

		// The wobble phase advances at 4 units per second once spawned, and more slowly the
		// earlier the head is in its approach.
		sine += Time.deltaTime * Mathf.Clamp01(spawned?4:timer);

		HandleSpawning();
		HandleEnemies();

		float pop = 0;
		// Between timer 0.985 and 1, pop rises to 0.15 and gives a short swell just before the
		// release.
		if ( timer > .985f ){
			pop = ( timer - .985f ) * 10;
		}
		scon.SetScaleTarget( ( 1 + pop ) * .9f, 1 + pop, -1 );
		scon.SetSpritePositions( new Vector2(0,.08f*(1+pop*6)), -1 );
	}

	public Vector2 CalcPosition( float mod = 0 ){
		// mod shifts this sample back along the path and is clamped so lagging samples wait at the
		// start.
		float useTimer = Mathf.Clamp01(timer-mod);

		Vector2 diff = end-start;
		// Unit perpendicular to the flight line, scaled to 4.
		Vector2 n = (new Vector2(-diff.y,diff.x)).normalized * 4;
		float i = 1-useTimer;
		// Lerp(i, 0, i) equals i − i², so wobble is zero at both ends and peaks at 0.25 halfway.
		// For example, useTimer 0.5 with wobbleAmount 4 gives 4 × 0.25 × 4 = 4 units of sideways
		// offset.
		i = Mathf.Lerp(i,0,i);
		return start
			+ diff * useTimer
			+ n*Mathf.Sin( sine*sinespeed - mod*Mathf.PI*2 )*i*wobbleAmount
			+ diff.normalized *.5f;
	}

	void HandleEnemies(){
		// After a removal, both the bound and the index step back, so the item that shifted into
		// slot e is checked next.
		for ( int i = enemies.Count, e = 0; e < i; e ++ ){
			if ( enemies[e] == null ){
				enemies.RemoveAt(e);
				i--;e--;
				continue;
			}

			if ( enemies[e].life.DEAD ){
				enemies.RemoveAt(e);
				i--;e--;
			}
		}

		if ( enemies.Count < enemyLimit ){
			if ( !ISACTIVE ){
				spawntimer += Time.deltaTime;
				// Subtracting spawnDelay carries any overshoot into the next interval.
				if ( spawntimer > spawnDelay ){
					spawntimer -= spawnDelay;
					PrepareSpawn();
				}
			}
		}
	}

	void HandleSpawning(){
		// Releases only when a subject is pending and the head has nearly arrived.
		if ( ISSPAWNING && timer > .995f ){
			SpawnSubject();
		}
	}

	void SpawnSubject(){
		EnemyBrain enemy = ((GameObject)Instantiate( subject, end, Quaternion.identity )).GetComponent<EnemyBrain>();
		enemies.Add(enemy);
		spawned = true;

		Vector2 psPos = transform.position;

		DPrtcls.Spawn(3, DPrtcls.Type.flare, psPos, scon, Vector2.down*2);
		DPrtcls.Spawn(3, DPrtcls.Type.sweat, psPos, scon, dir - dir*.16f);
		DPrtcls.Spawn(3, DPrtcls.Type.blood, psPos, scon, dir - dir*.16f);
	}

	public void Setup( Vector2 endpos ){
		// start lies 100 units beyond endpos on the line from the camera. If endpos equals the
		// camera position, the normalized vector is zero and start equals end.
		start = (end = endpos) + (endpos-CAM.position).normalized * 100;
		transform.position = start;

		timer = 0;
		sine = Random.Range(0,360f);
		sinespeed = Random.Range(1f,4f);
		wobbleAmount = Random.Range(2,6f);
	}

	void PrepareSpawn(){
		subject = null;

		EnemySpawnBrain spawner = FindObjectOfType<EnemySpawnBrain>();
		// EnemySpawnBrain returns the subject and may move end through the ref parameter. A null
		// result leaves the spawner idle until the next interval.
		subject = spawner.PrepareSpawn( ref end );

		if ( subject != null ){
			Setup( end );
			spawned = false;
		}
	}
}

public class EnemySnakeBody : MonoBehaviour {

	SCON scon;
	EnemySnakeSpawner head;
	float mod;

	float spriteDir = 1;

	void Start(){
		scon = GetComponentInChildren<SCON>();

		int rng = Random.Range(0,2);
		if ( rng == 0 ) scon.AddAnimation("idle",6,6,true);
		if ( rng == 1 ) scon.AddAnimation("idle",12,6,true);

		if ( Random.Range(0,2) == 0 ) spriteDir = -1;

		scon.SetScaleFully( spriteDir, 1 );
	}

	void Update(){
		// head and mod must be set through Setup before the first Update, which the spawner does
		// right after instantiating.
		Vector2 pos = head.CalcPosition(mod);
		transform.position = pos;

		// Uses a point slightly ahead on the path, so the segment faces its direction of travel.
		Vector2 dir = pos-head.CalcPosition(mod-.01f);

		if ( dir.magnitude > .025f )
			scon.SetRotationTarget( dir, .2f );

		float r = 0;
		if ( head.ISSPAWNING ){
			// While a spawn is underway, the segment whose position on the path matches the head's
			// timer swells by up to 0.15. Neighbors a little farther away shrink by up to 0.12, so
			// a bulge runs down the body.
			float d = Mathf.Abs( head.TIMER - (1-mod) );

			if ( d < .015f ){
				r = (0.015f - d) * 10;
			} else if ( d < .03f ){
				r = -(0.03f - d) * 8;
			}
		}
		scon.SetScaleTarget( spriteDir*(1+r), 1 + r, -1 );
	}

	void LateUpdate(){
		// Copies the head's first color every frame, so the segments always share its tint.
		scon.SetColors( head.scon.GetColor(0), -1 );
	}

	public void Setup( EnemySnakeSpawner head, float mod ){
		this.head = head;
		this.mod = mod;
	}


}
