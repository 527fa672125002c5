/*
 * A weak spot on the robot king that, once a hatch sets exposed, vents smoke and particles outward
 * at random intervals. On its first three vents it also spawns an enemy with a splurt effect.
 * Spawned physics objects are queued in pops and given popdir as their velocity, one per frame, in
 * Update. Box bots also get a delayed StartFalling through DropBox. Update stops once the king's
 * life reports DEAD.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotKingCrack : MonoBehaviour {
	public bool exposed;
	float smokeTimer;
	RobotKing king;
	SoundEffectsBank sfx;
	Vector2 popdir;
	int spawned;
	/// <summary>
	/// Front-first queue of spawned enemies waiting for their launch velocity.
	/// </summary>
	List<PhysicsObject> pops = new List<PhysicsObject>();
	FlyingBoxBot latestBox;

	// Use this for initialization
	void Start () {
		king = GetComponentInParent<RobotKing> ();
		sfx = gameObject.AddComponent<SoundEffectsBank> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (king != null && king.life != null) {
			if (king.life.DEAD) {
				return;
			}
		}


		// The velocity is applied on a frame after the spawn, and an entry that has been destroyed
		// is still dequeued.
		if (pops.Count > 0) {
			if (pops [0] != null) {
				pops [0].VELOCITY = popdir;
			}
			pops.RemoveAt (0);
		}

		if (exposed) {
			smokeTimer -= Time.deltaTime;
			if (smokeTimer < 0) {
				// Vents every 0.25 to 0.5 seconds. popdir points away from the king's centre,
				// jittered by up to 0.5.
				smokeTimer = Random.Range (0.25f, 0.5f);
				Vector2 dir = (transform.position - king.transform.position).normalized;
				dir += Random.insideUnitCircle * 0.5f;
				popdir = dir;
				Color mid = king.flicker.GenColor ();
				DPrtcls.Spawn (DPrtcls.Type.robotsmoke, transform.position, Color.white, dir);
				for (int i = 0; i < 2; i++) {
					DPrtcls.Spawn (DPrtcls.Type.sweat, transform.position, mid, dir);
				}

				DPrtcls.Spawn (DPrtcls.Type.blood, transform.position, mid, dir);
				sfx.RobotKingSmoke ();

				// spawned limits enemy spawning to the first three vents; smoke continues after
				// that.
				if (spawned < 3) {
					RainEnemy ();
					SpawnSplurt (dir);

					spawned += 1;
				}
			}
		}
	}

	void RainEnemy()
	{
		
		Vector2 pos = transform.position;
		Vector2 endp = pos + popdir;
		
		// Roughly 20% box bot, 16% walker (20% of the remaining 80%) and 64% baller bot. Only box
		// bots and baller bots are queued for a launch velocity.
		if (Random.Range (0, 100) < 20) {

			FlyingBoxBot mid = king.dress.Spawn (king.dress.boxbot, endp, true).GetComponent<FlyingBoxBot> ();
			mid.spawnBall = false;
			latestBox = mid;
			// latestBox holds only the newest box, which DropBox makes fall 0.05 seconds later.
			Invoke ("DropBox", 0.05f);
			pops.Add (mid.phys);

		} else if (Random.Range (0, 100) < 20) {

			king.dress.Spawn (king.dress.robotwalker, endp, true);

		}  else {

			PhysicsObject p = king.dress.Spawn (king.dress.ballerbot, endp, true).GetComponent<PhysicsObject> ();
			pops.Add (p);

		}
		
	}

	void DropBox()
	{
		latestBox.StartFalling ();
	}

	void SpawnSplurt (Vector2 dir) 
	{
		
		Color c = COLBOT.GENCOLOR (ColorSchemeManager.inst.colors [1], 0.7f, 1f, 0.8f);
		Vector2 pos = transform.position;
		
		sfx.RobotKingSpawnEnemy ();
		
		for (int i = 0; i<3; i++) {
			DPrtcls.Spawn (DPrtcls.Type.bigblood, pos, c, dir);
		}
		
		for (int i = 0; i<6; i++) {
			DPrtcls.Spawn (DPrtcls.Type.blood, pos, c, dir);
		}
		
		DPrtcls.Spawn (DPrtcls.Type.bigexplosion, pos, c, Vector2.zero);
		
		for (int i = 0; i<3; i++) {
			DPrtcls.Spawn (DPrtcls.Type.smallexplosion, pos + Random.insideUnitCircle * 0.4f, c, Vector2.zero);
		}
		
	}
}
