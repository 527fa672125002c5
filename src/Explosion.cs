/*
 * Runs one short-lived explosion. Setup nudges it up to 0.75 units from its spawn point and gives
 * it a random rotation and a scale between 0.75 and 1.5. Start then plays a sound sized to match.
 * Update waits 0.1 s, then counts a further 0.1 s and calls HurtEnemies once. It spawns particle
 * bursts for the first 0.25 s, jitters the sprite afterwards, and destroys the object on the last
 * frame of its 12-frame clip. HurtEnemies hits bosses, enemies, other LifeShit objects and then
 * the player, all within a circle the size of the sprite.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	
	SoundEffectsBank sfx;
	SCON scon;
	float life;
	float lookForEnemiesTimer;
	
	float scale;
	
	bool didhurt;
	float delay, particleDelay;
	
	void Start()
	{
		sfx = GetComponent<SoundEffectsBank>();
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 0, 12, false);
		AnimationBrain anim = GetComponent<AnimationBrain>();
		
		Setup();
		
		// Setup runs first so that the sound volume uses the random scale.
		if (CAM.ONSCREEN(transform.position, Vector2.one))
		sfx.ExplosionPerc(scale);
		
		delay = 0.1f;
	}
	
	void Update()
	{
		if (GameControls.PAUSED) return;
		
		if (delay > 0) delay -= Time.deltaTime;
		else
		{
			if (!didhurt)
			{
				// This countdown begins only after the 0.1 s delay, so the hit lands about 0.2 s
				// after spawn, and didhurt keeps it to a single hit.
				lookForEnemiesTimer -= Time.deltaTime;
				if (lookForEnemiesTimer <= 0)
				{
					HurtEnemies();
					if (CAM.ONSCREEN(transform.position, Vector2.one))
						CAM.SHAKE(1);
					didhurt = true;
				}
			}
		}
		
		life -= Time.deltaTime;
		
		// particleDelay starts at 0, so bursts come at about 0, 0.075, 0.15 and 0.225 s: four in
		// the 0.25 s life.
		if (life > 0)
		{
			particleDelay -= Time.deltaTime;
			if (particleDelay < 0)
			{
				particleDelay = 0.075f;
				DPrtcls.Spawn(DPrtcls.Type.magicswirl, transform.position, scon, Random.insideUnitCircle * 15);
				DPrtcls.Spawn(DPrtcls.Type.spark     , transform.position, scon, Random.insideUnitCircle);
				ParticleBank.SPAWN.Smoke(scon, Random.insideUnitCircle, Random.insideUnitCircle * 0.5f);
			}
		}
		else if (!GameControls.PAUSED)
			scon.SetSpritePositions(Random.insideUnitCircle * 0.2f);
		
		// Removes the whole GameObject, not just this component.
		if (scon.ONLASTFRAME) Destroy(gameObject);
		
		scon.flicker.sat = 0.7f;
	}
	
	void HurtEnemies()
	{
		// The radius is the sprite's x scale, so a larger random scale from Setup reaches further.
		Collider2D[] cs = Physics2D.OverlapCircleAll(transform.position, scon.Scale.x, (int)GameSettings.SETTINGS.enemymask);
		foreach(var c in cs)
		{
			if (c.gameObject.CompareTag(BigBossHitbox.BOSSTAG))
			{
				c.gameObject.GetComponent<BigBossHitbox>().Hit(this);
			}
			else
			{
				EnemyBrain e = GameControls.EnemyIn(c.gameObject);
				if (e != null)
				{
					if (!e.life.DEAD && !e.life.invincible)
					{
						// Knockback is the unit vector from the explosion to the enemy plus up to
						// 0.25 of random jitter; an enemy 3 units to the right gets (1, 0) plus
						// jitter.
						Vector2 moment = e.POSITION;
						moment -= new Vector2(transform.position.x, transform.position.y);
						moment.Normalize();
						moment += Random.insideUnitCircle * 0.25f;
						e.life.Hurt(moment);
					}
				}
				else
				{
					LifeShit life = c.gameObject.GetComponent<LifeShit>();
					if (life != null && !life.invincible && !life.DEAD)
					{
						// Here, unlike for enemies, the offset is passed without normalizing.
						Vector2 point = life.transform.position;
						point -= new Vector2(transform.position.x, transform.position.y);
						life.Hurt(point);
					}
				}
			}
		}
		
		// In the deadland level, a player without a head is never hit by explosions.
		if (CurrentLevelCounter.IsLevel("deadland") && !GameControls.player.HASHEAD) return;

		Collider2D[] cx = Physics2D.OverlapCircleAll(transform.position, scon.Scale.x, (int)GameSettings.SETTINGS.playermask);
		foreach (var cxx in cx)
		{
			Player p = cxx.gameObject.GetComponent<Player>();
			if (p != null)
			{
				Vector2 ppos = transform.position;
				// A player already WRECKED is not hurt again.
				if(!p.WRECKED)p.Hurt(p.POSITION - ppos);
			}
		}
	}
	
	void Setup()
	{
		lookForEnemiesTimer = 0.1f;
		life = 0.25f;
		
		Vector2 p = transform.position;
		p += Random.insideUnitCircle * 0.75f;
		transform.position = p;
		
		scon.SetRotation(Random.insideUnitCircle);
		scon.SetRotationTarget(Random.insideUnitCircle, 0.2f);
		
		scale = Random.Range(0.75f, 1.5f);
		scon.SetScaleFully(scale, scale);
	}
}
