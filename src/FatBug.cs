/*
 * A turret enemy held near its spawn point by a soft spring. While the game runs, the camera shows
 * it and the player is not wrecked, it spins its sprite and shoots along the reverse of its
 * rotation on a cooldown. Each hit shortens that cooldown. Start must run first: it caches the
 * sibling components and subscribes OnHurt and OnDeath to the LifeShit events.
 */
using UnityEngine;


public class FatBug : MonoBehaviour {

    SCON scon;
    EnemyBrain enemy;
    PhysicsObject phys;
    LifeShit life;
    Vector2 startpos;
    ShootingBehaviour shooting;
    SoundEffectsBank sfx;

    // Use this for initialization
    void Start () {
        scon = GetComponentInChildren<SCON>();
        enemy = GetComponent<EnemyBrain>();
        phys = GetComponent<PhysicsObject>();
        life = GetComponent<LifeShit>();
        shooting = GetComponent<ShootingBehaviour>();
        sfx = GetComponent<SoundEffectsBank>();
        scon.AddAnimation("hurt", 22, 4, true);
        scon.AddAnimation("idle", 16, 6, true);

        phys.Activate();

        startpos = transform.position;

        life.OnHurt += OnHurt;
        life.OnDeath += OnDeath;

        rot = Random.Range(-9999f, -8888f);
        shootDelay = 0.7f;

        // Starting between -1.7 and -1 means the first Update check fires at once if the bug is
        // already visible; otherwise the else branch replaces it with shootDelay.
        shootCD = -Random.Range(1.0f, 1f + shootDelay);
    }

    float shootDelay = 0.5f;
    float shootCD;
    float rot;

    void Update ()
    {
        Vector2 backtohome = startpos - phys.POSITION;
        // Velocity eases toward 12 times the offset from home, e.g. 0.5 units away gives a target
        // of 6 units per second back toward startpos.
        phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, backtohome * 12, 2f * Time.deltaTime);

        if(!GameControls.PAUSED && !GameControls.CINEMATIC
            &&  CAM.ONSCREEN(transform.position, Vector2.one)
            && !GameControls.player.WRECKED)
        {
            scon.SetRotationTarget(rot, 0.2f );
            rot += Time.deltaTime * 2f;
            shootCD -= Time.deltaTime;

            if (shootCD < 0)
            {
                Shoot();
            }
        }
        else
        {
            // While hidden or paused the cooldown is held full, so the first shot after
            // reappearing comes one whole delay later.
            shootCD = shootDelay;
        }
    }

    void OnHurt()
    {
        // Hits compound: 0.7 becomes about 0.466, then about 0.31 seconds between shots.
        shootDelay *= 0.666f;
        sfx.FatbugHurt();
    }
    void OnDeath() { sfx.FatbugDeath(); }

    void Shoot()
    {
        sfx.FatbugShoot();

        Vector2 dir = -scon.ROTATION.normalized;

        shooting.Shoot(dir, dir * 0.5f);
        shootCD = shootDelay;
        ParticleBank.SPAWN.MuzzleFlare(scon, dir, dir * 0.75f);
    }

}
