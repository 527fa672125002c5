/*
 * A fish enemy that alternates between chasing and fleeing the player while it can see them, and
 * drifts idly when it can't. It owns the decision but not the motion: it sets FlyingEnemy's target
 * and calls FlyToTarget, or damps EnemyBrain's velocity and moves along its own idle direction.
 * Aggro plays a sound and sweat particles on the first pursuit frame, and idling long enough drops
 * it. Touching ground clears the stun that suspends all of this.
 */
using UnityEngine;

public class Fish : MonoBehaviour
{
    SCON scon;
    LifeShit life;
    EnemyBrain enemy;
    PhysicsObject physics;
    SoundEffectsBank sfx;

    FlyingEnemy flying;


    void Start()
    {
        flying = GetComponent<FlyingEnemy>();
        life = GetComponent<LifeShit>();
        enemy = GetComponent<EnemyBrain>();
        physics = GetComponent<PhysicsObject>();
        scon = GetComponentInChildren<SCON>();
        sfx = GetComponent<SoundEffectsBank>();

        physics.Activate();

        scon.AddAnimation("hurt", 76, 4, true);
        scon.AddAnimation("run", 70, 6, true);
        scon.AddAnimation("idle", 64, 6, true);

        idledir = Random.insideUnitCircle.normalized;
        idleCD = new Cooldown(1, false);
        chasetimer = new Cooldown(0.5f, false);
        steeringCD = new Cooldown(1f, false);
        steeringCD.Shuffle();

        enemy.life.OnDeath += OnDeath;
        enemy.life.OnHurt += OnHurt;
        physics.OnGrounded += OnGrounded;
    }
    bool aggroed;

    Vector2 idledir;
    Vector2 dirawayfromothers;
    Cooldown idleCD;
    Cooldown chasetimer;
    Cooldown steeringCD;

    bool running;
    float hadattention;

    void Update()
    {
        if (enemy.onscreen && !life.STUNNED)
        {
            physics.setAirRotation = false;
            physics.shouldcheckground = false;

            Vector2 targetpos = Vector2.zero;

            if (GameControls.PositionInSight(physics.POSITION, GameControls.player.POSITION, 8))
            {
                // hadattention counts seconds of continuous sight: below 4 it chases, from 4 it
                // flees, and once past 6 it drops to 0, so the next frame chases again with an
                // exclamation mark.
                if (hadattention < 4)
                {
                    if (running)
                    {
                        // The running flag makes the speed reset and marker fire only on the
                        // switch from fleeing to chasing, not every frame.
                        flying.ResetMovespeed(0.25f);
                        ParticleBank.SPAWN.ExclamationPoint(scon, 25f);
                    }
                    targetpos = GameControls.player.POSITION;
                    running = false;
                }
                else
                {
                    if (hadattention > 6)
                    {
                        hadattention = 0;
                    }
                    if(!running)
                    {
                        flying.ResetMovespeed(1);
                        ParticleBank.SPAWN.QuestionMark(scon, 25f);
                    }
                    // The flee target is one unit beyond the fish, directly away from the player.
                    targetpos = physics.POSITION + (physics.POSITION - GameControls.player.POSITION).normalized;
                    running = true;
                }
                hadattention += Time.deltaTime;
            }
            else
            {
                // Losing sight restarts the count, so each new sighting begins with a chase.
                hadattention = 0;
            }
            // targetpos stays zero when the player is not seen, which makes the magnitude test
            // send the fish to Idle.
            if (targetpos.magnitude > 0.1f && GameControls.PositionInSight(physics.POSITION, targetpos, 666))
            {
                flying.TARGETPOSITION = targetpos;
                flying.FlyToTarget();
                // Resetting both cooldowns during pursuit means idle wandering and LoseAggro wait
                // a full cooldown once pursuit ends.
                idleCD.Reset(-1);
                chasetimer.Reset(-1);
                if (!aggroed)
                {
                    Aggro();
                }
            }
            else
            {
                Idle();
            }
        }
        else
        {
            // Off screen or stunned, physics takes over rotation while airborne.
            physics.setAirRotation = true;
            physics.shouldcheckground = false;

        }
    }
    /// <summary>
    /// Damps velocity by 5% per frame and relaxes FlyingEnemy's steering; after idleCD is done it
    /// moves along idledir while a half-radius probe two idledir lengths ahead is clear, otherwise
    /// it restarts the cooldown and picks a new direction 0.5 to 1.5 long.
    /// </summary>
    void Idle()
    {
        enemy.VELOCITY *= 0.95f;
        flying.DecreaseDragging();
        idleCD.Count();
        if (idleCD.DONE)
        {
            if (GameControls.PositionInSightRadiused(physics.POSITION, physics.radius * 0.5f, physics.POSITION + idledir * 2, 666))
            {
                enemy.Move(idledir, true);
            }
            else
            {
                idleCD.Reset(-1);
                idledir = Random.insideUnitCircle.normalized * Random.Range(0.5f, 1.5f);
            }
            if (aggroed)
            {
                LoseAggro();
            }
        }
    }

    void LoseAggro()
    {
        sfx.BatLoseAggro();

        aggroed = false;
    }
    void Aggro()
    {
        DPrtcls.Spawn(DPrtcls.Type.sweat, transform.position, scon, enemy.DirToPlayer());
        sfx.BatAggro();

        aggroed = true;
    }

    void OnHurt() { sfx.BatHurt(); }
    void OnDeath() { sfx.BatDeath(); }
    void OnGrounded()
    {
        life.STUNNED = false;
    }
}
