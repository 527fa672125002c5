/*
 * A projectile that moves its `position` by `velocity` each frame and dies when maxlifetime passes
 * or it leaves the screen. Update doesn't call the Regular*Check methods; they cast short rays
 * over the last step and pass hits to the OnHitSubject and OnHitWall delegates, or to PlayerHit.
 * WallHit and EnemyHit deal the damage and call Explode for particles, which snaps to the recorded
 * impact point. Die raises OnDied, destroys the object and sets `dead`, and from then on TryInvoke
 * stops all events.
 */
using UnityEngine;
using System.Collections.Generic;


public class Bullet : MonoBehaviour
{

    public delegate void BulletEvent(GameObject subject);

    public BulletEvent OnHitSubject;

    public BulletEvent OnHitWall;

    public BulletEvent OnHitMovingPlatform;

    public BulletEvent OnDied;
    
    public SCON scon;

    public Vector2 velocity;

    public Vector2 position;

    public LightCreator lights;

    public FlickeringColor.GameColors colorscheme = FlickeringColor.GameColors.BULLET;

    public Gun gun;

    Vector2 shootdir;

    public SoundEffectsBank sfx;

    
    public float timealive;

    public float maxlifetime;
    
    public bool shouldExplode = true;
    
    bool dead;

    public float movespeed = 25;

    public bool multipleHitter;

    bool onscreen;

    public bool playerbullet = true;

    /// <summary>
    /// Cleared before each multi-hit sweep; if a hit handler sets it, the remaining colliders in
    /// that sweep are skipped.
    /// </summary>
    public bool interuptEnemyDamage;

    /// <summary>
    /// Instance IDs already hit, so a multipleHitter triggers OnHitSubject at most once per
    /// collider in its lifetime.
    /// </summary>
    List<int> enemyIDs = new List<int>();

    /// <summary>
    /// Sets bullet's data
    /// </summary>
    public void Setup(Vector2 pos, Vector2 dir, float speed = -1, float lifetime = 15)
    {
        maxlifetime = lifetime;

        // The default of -1 keeps the current movespeed, while any value above -0.5, including 0,
        // replaces it.
        if (speed > -0.5f)
        {
            movespeed = speed;
        }

        // dir isn't normalized here, so its length also scales the speed.
        velocity = dir * movespeed;

        shootdir = dir;

        float daScale = 0.7f;
        scon.SetScale(daScale, daScale);

        scon.SetScaleTarget(daScale, daScale);

        scon.SetRotation(dir, 180f);
        scon.SetRotationTarget(scon.ROTATION, 0.2f);

        // Sets both transform.position and the position field; Update moves the field and copies
        // it to the transform.
        transform.position = position = pos;
    }

    SurfaceBrain surface;

    void Awake()
    {
        scon = GetComponentInChildren<SCON>();
        sfx = gameObject.AddComponent<SoundEffectsBank>();
        lights = GetComponent<LightCreator>();

        

        onscreen = true;
    }
    void Start ()
    {
        lights.SetSize(1, 0.5f);
        scon.FLICKER.myColor = colorscheme;
    }
	
	void Update ()
    {
        timealive += Time.deltaTime;

        // Each frame on timeout or off screen, Explode is tried only while shouldExplode is set,
        // and shouldExplode is then cleared. Die's hit sound therefore never plays on this path,
        // and Explode returns early for an off-screen bullet.
        if (timealive > maxlifetime || !onscreen)
        {
            if (shouldExplode)
            {
                Explode(-velocity.normalized * 4, false);
            }
            shouldExplode = false;
            Die();
        }

        // Destroy takes effect only at the end of the frame, so this flag is what stops further
        // movement.
        if(!dead)
        {
            position += velocity * Time.deltaTime;
            transform.position = position;
        }

        CheckOnScreen();
	}

    void TryInvoke(BulletEvent e, GameObject s)
    {
        if (!dead && e != null)
        {
            e(s);
        }
    }

    /// <summary>
    /// Rays start a quarter step behind the bullet and reach one step plus 0.05. Example: velocity
    /// (25,0) at 60 fps gives a 0.417 step, an origin 0.104 back and a length of 0.467; with scale
    /// 0.7 the side rays sit at y ±0.175.
    /// </summary>
    public void RegularEnemyCheck()
    {
        float velDist = (velocity * Time.deltaTime).magnitude;

        Vector2 velnorm = velocity.normalized;

        Vector2 origin = position - velnorm * velDist * 0.25f;
        velDist += 0.05f;

        // (−y, x) turns this vector 90°, giving the sideways offset for the two outer rays.
        Vector2 bladeOff = velnorm * scon.Scale.x * 0.25f;

        CheckEnemies(origin, velnorm, velDist);
        CheckEnemies(origin + new Vector2(-bladeOff.y, bladeOff.x), velnorm, velDist);
        CheckEnemies(origin - new Vector2(-bladeOff.y, bladeOff.x), velnorm, velDist);

        // Wall rays start one ray length further back, with half the side offset.
        origin -= velnorm * velDist;
        CheckWalls(origin + new Vector2(-bladeOff.y, bladeOff.x) * 0.5f, velnorm, velDist);
        CheckWalls(origin - new Vector2(-bladeOff.y, bladeOff.x) * 0.5f, velnorm, velDist);
    }

    /// <summary>
    /// Same sweep as RegularEnemyCheck, but with only the two side rays against the player.
    /// </summary>
    public void RegularPlayerCheck()
    {
        float velDist = (velocity * Time.deltaTime).magnitude;

        Vector2 velnorm = velocity.normalized;

        Vector2 origin = position - velnorm * velDist * 0.25f;
        velDist += 0.05f;

        Vector2 bladeOff = velnorm * scon.Scale.x * 0.25f;


        CheckPlayer(origin + new Vector2(-bladeOff.y, bladeOff.x), velDist);
        CheckPlayer(origin - new Vector2(-bladeOff.y, bladeOff.x), velDist);

        origin -= velnorm * velDist;
        CheckWalls(origin + new Vector2(-bladeOff.y, bladeOff.x) * 0.5f, velnorm, velDist);
        CheckWalls(origin - new Vector2(-bladeOff.y, bladeOff.x) * 0.5f, velnorm, velDist);
    }

    public void CheckEnemies(Vector2 origin, Vector2 dir, float dist)
    {
        if (!dead)
        {
            if (multipleHitter)
            {
                interuptEnemyDamage = false;
                RaycastHit2D[] hit = Physics2D.RaycastAll(origin, dir, dist, GameSettings.SETTINGS.enemymask);

                for (int i = 0; i < hit.Length; i++)
                {
                    if (hit[i].collider)
                    {
                        int id = hit[i].collider.gameObject.GetInstanceID();
                        if (!enemyIDs.Contains(id))
                        {
                            enemyIDs.Add(id);
                            TryInvoke(OnHitSubject, hit[i].collider.gameObject);
                        }
                    }

                    if (interuptEnemyDamage)
                        break;
                }
            }
            else
            {
                RaycastHit2D hit = Physics2D.Raycast(origin, dir, dist, GameSettings.SETTINGS.enemymask);

                if (hit.collider)
                {
                    TryInvoke(OnHitSubject, hit.collider.gameObject);
                }
            }
        }
    }

    public void CheckPlayer(Vector2 origin, float dist)
    {
        if (!dead)
        {
            RaycastHit2D hit = Physics2D.Raycast(origin, velocity, dist, GameSettings.SETTINGS.playermask);

            if (hit.collider)
            {
                PlayerHit(hit.collider);
            }
        }
    }

    public void CheckWalls(Vector2 origin, Vector2 velnorm, float dist)
    {
        if (!dead)
        {
            RaycastHit2D hit = Physics2D.Raycast(origin, velocity, dist, GameSettings.SETTINGS.surfacemask);

            if (hit.collider)
            {
                // Saved so that Explode moves the bullet to the contact point.
                impactPosition = hit.point;
                TryInvoke(OnHitWall, hit.collider.gameObject);
            }
        }
    }

    /// <summary>
    /// Uses a SurfaceBrain on the object or a parent first, then a MovingPlatform; if neither is
    /// found, it only prints a message and doesn't explode.
    /// </summary>
    public void WallHit(GameObject g)
    {
        surface = g.GetComponent<SurfaceBrain>();
        if (surface == null)
        {
            surface = g.GetComponentInParent<SurfaceBrain>();
        }

        if (surface != null)
        {
            Explode(surface);
        }
        else
        {
            MovingPlatform m = g.GetComponentInParent<MovingPlatform>();
            if (m != null)
            {
                Explode(m);
            }
            else
            {
                print("no moving platform found");
            }
        }
    }
    
    void PlayerHit(Collider2D c)
    {
        Player p = GameControls.player;
        // Ignores colliders without a Player and a player who is already WRECKED.
        if (c.gameObject.GetComponent<Player>() == null || p.WRECKED)
            return;
        
        bool hurt = false;

        hurt = p.Hurt(velocity);

        // The bullet dies even if Hurt returns false; in that case it also bursts, aimed away from
        // the player.
        Die();
        
        if(!hurt)
        {
            Vector2 ma = position - (Vector2)p.transform.position;
            Explode((ma + velocity).normalized);
        }
    }

    /// <summary>
    /// Picks the damage path by tag first, then by object name. With hurtStunned false, stunned
    /// targets are passed over. EnemyHit doesn't call Die itself.
    /// </summary>
    public void EnemyHit(GameObject subject, bool hurtStunned = true)
    {
        bool hurt = false;
        if(subject.CompareTag(BigBossHitbox.BOSSTAG))
        {
            subject.GetComponent<BigBossHitbox>().Hit(this);
        }
        else if (subject.name == "Hitbox")
        {
            EnemyHitbox h = subject.GetComponent<EnemyHitbox>();
            if (hurtStunned || !h.life.STUNNED)
                hurt = h.Hurt(velocity, position);
        }
        else if(subject.name == "RobotKingHitbox")
        {
            // This hitbox counts as hurt without any damage being dealt, so no burst is spawned.
            hurt = true;
        }
        else
        {
            LifeShit h = subject.GetComponent<LifeShit>();

            if (h != null)
            {
                if (hurtStunned || !h.STUNNED)
                    hurt = h.Hurt(velocity);
            }
        }
        
        if (!hurt)
        {
            Vector2 ma = position - (Vector2)subject.transform.position;
            Explode((ma + velocity).normalized);
        }
    }

    void Explode(MovingPlatform m)
    {
        Explode(-velocity.normalized * 2);
    }
    void Explode(SurfaceBrain surface)
    {
        if (surface != null)
        {
            Explode(-surface.surfacenormal);
        }
        else
        {
            Explode(-velocity.normalized);
        }
    }

    public void Explode(Vector2 dir, bool boom = true)
    {
        Explode(dir, Vector2.zero, boom);
    }

    public void Explode(Vector2 dir, Vector2 offset, bool boom = true, int amountmax = 4)
    {
        if (!onscreen)
            return;

        // The saved wall contact is used when set; otherwise the bullet steps back by one frame's
        // travel.
        if (impactPosition.magnitude > 0.01f)
        {
            transform.position = impactPosition;
        }
        else
        {
            transform.position = position - velocity * Time.deltaTime;
        }
        

        // The integer Random.Range excludes its upper end, so the default amountmax of 4 gives 1–3
        // particles per group.
        int i = Random.Range(1, amountmax);
        if (boom)
        {
            for (int x = 0; x < i; x++)
            {
                if (surface == null)
                {
                    DPrtcls.Spawn(DPrtcls.Type.smallexplosion, position + offset, scon);
                }
                else
                {
                    DPrtcls.Spawn(DPrtcls.Type.surfaceexplosion, position + offset, scon, surface.surfacenormal);
                }
            }
        }

        i = Random.Range(1, amountmax);
        Vector2 pos = transform.position;
        for (int x = 0; x < i; x++)
        {
            // Debris is flung back opposite the combined hit and shot directions, with jitter;
            // movespeed 25 gives a factor of −5.
            Vector2 d = (dir + shootdir + Random.insideUnitCircle) * movespeed * -0.2f;
            DPrtcls.Spawn(DPrtcls.Type.directedexplosion, pos + offset, scon, d);
        }

        if (boom)
        {
            i = Random.Range(1, amountmax);

            for (int x = 0; x < i; x++)
            {
                ParticleBank.SPAWN.Smoke(scon, -velocity, offset);
            }
        }
        lights.Push(0.05f);
    }

    /// <summary>
    /// OnDied is raised with a null subject. The hit sound plays only if shouldExplode is still
    /// set.
    /// </summary>
    public void Die()
    {
        lights.Die();
        if (OnDied != null)
            OnDied(null);

        Destroy(gameObject);
        dead = true;

        if(shouldExplode)
        {
            sfx.BulletGunHitExplode();
        }
    }

    void CheckOnScreen()
    {
        onscreen = CAM.ONSCREEN(transform.position, Vector2.one * 2);
    }

    Vector2 impactPosition;

}
