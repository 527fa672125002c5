/*
 * Projectile that speeds up every frame and bursts on contact with a wall or enemy. Both hit
 * handlers kill the bullet and then call Explode, and the dead flag limits Explode to one run.
 */
using UnityEngine;

public class Grenade : MonoBehaviour
{
    Bullet b;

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

        b.sfx.GrenadeShoot();
    }

    private void Update()
    {
        b.RegularEnemyCheck();
        // Speed grows by 40 units per second; launched at 1, it reaches 21 after half a second.
        b.movespeed += Time.deltaTime * 40;
        b.velocity = b.velocity.normalized * b.movespeed;
        b.scon.SetRotationTarget(b.velocity, 0.2f);
    }

    private void Wall(GameObject s)
    {
        b.WallHit(s);
        b.Die();
        Explode();
    }

    private void Enemy(GameObject s)
    {
        b.EnemyHit(s, true);
        b.Die();
        EnemyBrain e = GameControls.EnemyIn(s);
        if (e != null)
        {
            e.Push(b.velocity.normalized * 4);
        }
        Explode();
    }

    bool dead;
    private void Explode()
    {
        if (dead)
        { return; }
        // The explosion effect is spawned only when on screen, but dead is set either way.
        if (CAM.ONSCREEN(transform.position, Vector2.one))
        {
            DressingSpawner.PLEASE.Explosion(transform.position);
        }
        dead = true;
    }
}
