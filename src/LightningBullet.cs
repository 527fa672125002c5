/*
 * Turns a bullet into a homing lightning bolt that can hit several enemies. The bolt retargets
 * every half second and after each hit, choosing the nearest visible enemy that is not stunned or
 * invincible and that lies within 15 units and either close by or roughly ahead. It then steers
 * its velocity toward that target. Each frame it probes for enemies and walls at random offsets,
 * and it grows a trail by bringing one pooled segment alive every 0.02 s, chained to the previous
 * segment. The first segment is pinned near the gun muzzle.
 */
using UnityEngine;using System.Collections;

public class LightningBullet : MonoBehaviour {
	
	private Bullet b;
	private LightningSegment[] segs;
	private LightningSegment last;
	private int n;
	private IndependentFlickerColor flicker;
	private static GameObject container;

	public SoundEffectsBank sfx;

	private float lifetime;

	private float seekDelay;
	private EnemyBrain target;

	private float newLineTimer;

	// Use this for initialization
	void Start () {
		sfx = GetComponent<SoundEffectsBank>();
		b = GetComponent<Bullet>();
		b.multipleHitter = true;

		flicker = gameObject.AddComponent<IndependentFlickerColor>();
		flicker.myColor = FlickeringColor.GameColors.BULLET;

		n = 128;

		// A single static parent holds the segments of all lightning bullets and is created by the
		// first one.
		if (container == null){
			container = new GameObject("lightningSegments");
		}

		segs = new LightningSegment[n];

		b.OnHitWall += Wall;
		// Enemy never calls Die, so the bullet keeps going after hits, and only a wall ends it.
		b.OnHitSubject += Enemy;

		SeekTargets();

		sfx.LightningGunShoot();

		// A random first delay staggers retargeting, and SeekTargets then resets the delay to 0.5.
		seekDelay = Random.Range(0f, 0.5f);
	}

	void Update(){
		if (!CAM.ONSCREEN(transform.position,Vector2.one)){
			Destroy(gameObject);
		}
		if (!GameControls.PAUSED){
			UpdateVisuals();
		}
		EnemyCheck();

		if (seekDelay < 0){
			SeekTargets();
		} else {
			seekDelay -= Time.deltaTime;
		}

		if (target != null){
			Vector2 avoiddir = (target.BODYCENTER - b.position).normalized;
			float spd = b.movespeed;
			if (GameControls.player.SHARKFINACTIVATED){
				spd *= 2f;
			}
			// Blends velocity toward the target at movespeed, doubled with the shark fin, closing
			// 12·dt of the gap each frame.
			b.velocity = Vector2.Lerp(b.velocity, avoiddir * spd, 12f * Time.deltaTime);
		}

		// Keeps the start of the trail 0.5 units out along the gun's shoot direction.
		if (segs[0] != null){
			Vector2 shootorigin = b.gun.transform.position;
			shootorigin += b.gun.shootdir.normalized * 0.5f;
			segs[0].transform.position = shootorigin;
		}

		lifetime += Time.deltaTime;
	}

	private void EnemyCheck(){
		float r = 0.5f;
		Vector2 velocitydir = b.velocity.normalized;
		Vector2 center = b.position;
		// Uses three random axes per frame, each probed from both sides of the centre with radius
		// 0.5.
		for (int i = 0; i < 3; i++){
			Vector2 ratio = Random.insideUnitCircle;
			b.CheckEnemies(center - ratio * r * 0.5f, ratio, r);
			b.CheckEnemies(center + ratio * r * 0.5f, -ratio, r);
		}
		if (lifetime > 0.01f){ // sometimes it will initially check a dir where the wall is, causing it to actually repel against the wall
			center -= velocitydir * r;
			b.CheckWalls(center - velocitydir * r * 0.5f, velocitydir, r);
			b.CheckWalls(center, Random.insideUnitCircle, r);
		}
	}

	private void SeekTargets(){
		Vector2 target;
		Vector2 seekdir = Vector2.zero;
		Vector2 best = Vector2.zero;
		// Enemies 15 units away or farther are never chosen.
		float bestdist = 15f;
		this.target = null;

		EnemyBrain[] enemies = FindObjectsOfType<EnemyBrain>();

		for (int i = 0; i < enemies.Length; i++){
			EnemyBrain e = enemies[i];
			if (e.life.STUNNED || e.life.invincible){
				continue;
			}
			target = e.BODYCENTER;
			Vector2 toTarget = target - b.position;
			float dist = toTarget.magnitude;
			if (dist < 2f || Vector2.Dot(toTarget.normalized, b.velocity.normalized) > 0.25f){ // only target things close by or things roughly ahead
				if (dist < bestdist && CanSeeObject(e.BODYCENTER)){
					bestdist = dist;
					seekdir = e.BODYCENTER - b.position;
					best = e.BODYCENTER;
					this.target = e;
				}
			}
		}

		if (seekdir.magnitude > 0.1f){
			best = seekdir.normalized;
		}

		seekDelay = 0.5f;
	}

	public bool CanSeeObject(Vector2 target){
		float maxdist = 999f;
		Vector2 rayOrigin = b.position;

		// A bullet outside the screen check sees nothing, however close the target is.
		if (!CAM.ONSCREEN(rayOrigin, Vector2.one * 2f)){
			return false;
		}

		Vector2 dif = target - rayOrigin;

		GameControls.DrawCross(rayOrigin, Color.cyan, 0.05f, 0.1f);

		float dist = dif.magnitude;
		if (dist > maxdist){
			return false;
		}

		// Any surface between the bullet and the target blocks sight.
		RaycastHit2D hit = Physics2D.Raycast(rayOrigin, dif, dist, (int)GameSettings.SETTINGS.surfacemask);
		if (hit){
			return false;
		}

		return true;
	}

	private void Wall(GameObject s){
		b.WallHit(s);
		b.Die();
		sfx.LightningBulletHit();
	}

	private void Enemy(GameObject s){
		b.EnemyHit(s, false);
		SeekTargets();

		Vector2 end = transform.position;
		// Sparks appear at the newest trail connection if there is one, and otherwise at the
		// bullet.
		if (last != null){
			end = last.CONNECTIONPOINT;
		}

		ParticleBank.SPAWN.Spark(end, flicker.GenColor(), Random.insideUnitCircle, 3);
		sfx.LightningBulletHit();
	}

	private void OnDestroy(){
		// Flags every created segment onyourown when the bullet goes away.
		for (int i = 0; i < segs.Length; i++){
			if (segs[i] != null){
				segs[i].onyourown = true;
			}
		}
	}

	private void UpdateVisuals(){

		float p = 0.02f;
		newLineTimer += Time.deltaTime;
		bool newline = true;
		// A segment is due every 0.02 s. Subtracting p instead of zeroing keeps the rhythm, but at
		// most one segment comes alive per frame.
		if (newLineTimer < p){
			newline = false;
		} else {
			newLineTimer -= p;
		}

		// In black-and-white mode, the exposure is taken from the intensity of the saturated
		// colour, and then saturation is zeroed.
		if (LevelSettings.SETTINGS.blackAndWhite){
			flicker.sat = 0.7f;
			flicker.exp = 1f;
			flicker.exp = COLBOT.ColorIntensity(flicker.GenColor());
			flicker.sat = 0f;
		} else {
			flicker.sat = 0.7f;
			flicker.exp = 1f;
		}

		for (int i = 0; i < n; i++){
			// Creates segments lazily, one per frame at most, and the break ends this frame's scan
			// before any revival.
			if (segs[i] == null){
				GameObject seg = new GameObject("seg");
				seg.transform.SetParent(container.transform);
				segs[i] = seg.gameObject.AddComponent<LightningSegment>();
				break;
			}
			if (segs[i] != null){
				// Revives the first dead segment at the bullet's position, ends the previous
				// segment there and links it to the new one, which builds the chain.
				if (!segs[i].ALIVE && newline){
					segs[i].ComeAlive(transform.position);
					if (last != null){
						last.SetEnd(transform.position);
						last.SetChild(segs[i]);
					}
					last = segs[i];
					newline = false;
				}
				if (segs[i].ALIVE){
					segs[i].SetColor(flicker.COLOR);
				}
			} else {
				break;
			}
		}
	}
}
