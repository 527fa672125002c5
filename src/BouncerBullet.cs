/*
 * Steers a fired bullet toward the nearest enemy and knocks enemies it strikes. Start hooks the
 * bullet's wall and subject hit events and takes one snapshot of every EnemyBrain, so enemies
 * created later are never sought. Update re-runs the search on a random 0.05–0.10 s timer and
 * bends the velocity toward the chosen point.
 */
using UnityEngine;

public class BouncerBullet : MonoBehaviour
{
    private Bullet b;
    /// <summary>
    /// Enemy-hit cooldown in seconds. Update only counts it down while it is at or above zero, so
    /// it goes from 0 to negative on the first frame, which allows the first hit.
    /// </summary>
    float cooldown;
    EnemyBrain[] enemies;
    
    private void Start()
    {
        b = GetComponent<Bullet>();
        b.scon.AddAnimation("idle", 92, 6, true);

        b.OnHitWall += Wall;
        b.OnHitSubject += Enemy;

        if (b.gun != null)
        {
            b.gun.MuzzleFlare();
        }

        enemies = FindObjectsOfType<EnemyBrain>();
        dir = b.velocity.normalized;
        hits = 0;
    }

    private void Update()
    {
        b.RegularEnemyCheck();

        if (targetCooldown < 0)
        {
            SeekTargets();
            targetCooldown = UnityEngine.Random.Range(0.05f, 0.10f);
        }
        else
        {
            targetCooldown -= Time.deltaTime;
        }

        // With no target, the wanted direction is the current velocity, so the heading is kept and
        // only the speed is eased back to movespeed.
        Vector2 targetdir = b.velocity;
        if (hastarget)
        {
            targetdir = targetpos - b.position;
        }
        b.velocity = Vector2.Lerp(b.velocity, targetdir.normalized * b.movespeed, Time.deltaTime * 3);
        b.scon.SetRotationTarget(b.velocity, 0.2f);

        if (cooldown >= 0)
        {
            cooldown -= Time.deltaTime;
        }
    }

    Vector2 targetpos;
    float targetCooldown;
    int hits;
    void SeekTargets()
    {
        Vector2 targetdir = Vector2.zero;
        // Search radius: only enemies closer than 5 units count, and each closer one shrinks the
        // radius, so the nearest one wins.
        float dist = 5;
        foreach (EnemyBrain e in enemies)
        {
            if (e != null)
            {
                float ndist = (e.BODYCENTER - b.position).magnitude;
                if (ndist < dist)
                {
                    dist = ndist;
                    targetdir = e.BODYCENTER - b.position;
                    targetpos = e.BODYCENTER;
                }
            }
        }
        hastarget = false;
        // If no enemy is in range, or the nearest is within 0.1 units, hastarget stays false and
        // Update stops steering.
        if(targetdir.magnitude > 0.1f)
        {
            dir = targetdir.normalized;
            hastarget = true;
        }
    }
    bool hastarget;
    Vector2 dir;
    private void Wall(GameObject s)
    {
        b.WallHit(s);
        b.Die();
    }

    private void Enemy(GameObject s)
    {
        // Contacts within 0.1 s of the last accepted enemy hit are ignored.
        if(cooldown < 0)
        {
            hits = 100;
            hits += 1;
            b.timealive = 0;
            cooldown = 0.1f;
            b.EnemyHit(s, true);
            float angle = Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg;
            angle += UnityEngine.Random.Range(-10f, 10f);
            b.velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * -b.movespeed;
            if(hits > 3)
            {
                b.Die();
            }
            EnemyBrain e = GameControls.EnemyIn(s);
            if(e != null)
            {
                e.Push(b.velocity.normalized * 4);
            }
        }
    }
}
