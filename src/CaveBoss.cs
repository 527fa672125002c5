/*
 * Drives a cave boss as a small state machine. Update runs the handler for the current
 * AttackState, and a countdown periodically starts either a charge at the player or the spawning
 * of a bat or dropper. A charge backs away for a delay, then launches at speed 20; hitting a
 * surface during the launch becomes a tumble that slows the boss until it returns to idle. Life
 * events steer the states: hurt resets to idle, a head bop charges upward, a spawned creature's
 * death starts a new charge, and the boss's death detaches it from those creatures.
 */
using System.Collections.Generic;
using UnityEngine;

public class CaveBoss : MonoBehaviour
{
    /// <summary>
    /// Update tests the states in a fixed order, so a handler that switches state lets a later test
    /// run the new state in the same frame; for example, a finished spawn sets idle and IdleAround
    /// then runs at once.
    /// </summary>
    private enum AttackState
    {
        idle,
        charging,
        attacking,
        tumbling,
        pooping
    }
    private AttackState astate;
    public EnemyBrain enemy;
    private SCON scon;
    private PhysicsObject phys;
    private DressingSpawner dress;


    /// <summary>
    /// Counts spawned creatures still alive. It goes up per spawn and down in BatDied.
    /// </summary>
    public int batsaround = 0;
    /// <summary>
    /// This is shared: it holds the wind-up delay while charging, then is reset to 0.75 at launch
    /// and counted down only while tumbling.
    /// </summary>
    private float chargetimer = 0;
    private float pooptimer = 0;
    private float bitetimer = 0;
    private Vector2 chargedir;
    private float attacktimer = 0;
    private List<Vector2> airpositions = new List<Vector2>();
    private List<EnemyBrain> poops = new List<EnemyBrain>();
    /// <summary>
    /// A value of -1 means there is no target. IdleAround picks a random index into airpositions on
    /// one frame and starts moving toward it on the next.
    /// </summary>
    private int idleTarget = -1;
    private CaveBoss[] bosses;
    private Vector2 idleDir;
    private void Awake()
    {
        phys = GetComponent<PhysicsObject>();
        enemy = GetComponent<EnemyBrain>();
    }
    private void Start()
    {
        dress = FindObjectOfType<DressingSpawner>();
        LevelChunks chunks = FindObjectOfType<LevelChunks>();
        airpositions = chunks.AirPositions();
        scon = GetComponentInChildren<SCON>();
        scon.AddAnimation("hurt", 48, 4, true);
        scon.AddAnimation("attacking", 52, 4, true);
        scon.AddAnimation("idle", 42, 6, true);
        enemy.skulltype = EnemyBrain.SkullType.big;
        phys.OnHitSurface += Tumble;
        enemy.life.OnHurt += OnHurt;
        enemy.life.OnHeadBopped += BopReaction;
        enemy.life.OnHurtButInvincible += ChargeBopped;
        enemy.life.OnDeath += OnDeath;
        // The first attack comes 1 to 2 seconds after Start; later ones follow every 2 to 4
        // seconds.
        attacktimer = Random.Range(1f, 2f);
        // The result includes this boss itself, which KeepAwayFromOthers skips by reference.
        bosses = FindObjectsOfType<CaveBoss>();
    }
    private void Update()
    {
        if (astate == AttackState.pooping)
        {
            Handlepooping();
        }
        if (astate == AttackState.charging)
        {
            HandleCharging();
        }
        if (astate == AttackState.tumbling)
        {
            HandleTumbling();
        }
        if (astate == AttackState.idle)
        {
            IdleAround();
        }
        // Physics controls air rotation only while tumbling. In idle the sprite leans by idleDir's
        // vertical part times minus the look direction; for example, moving straight up with
        // lookdir 1 aims at (-1, 4), a slight tilt.
        phys.setAirRotation = astate == AttackState.tumbling;
        if (!phys.setAirRotation && astate == AttackState.idle)
        {
            scon.SetRotationTarget(new Vector2(0, 4) + new Vector2(idleDir.normalized.y * -enemy.lookdir, 0), 0.05f);
        }

        // The countdown pauses while stunned or while the player can't be controlled.
        // Random.Range(0, 100) returns 0 to 99, so values 0 to 59 (60%) charge and the rest spawn.
        if (!enemy.life.STUNNED && GameControls.player.controllable)
        {
            attacktimer -= Time.deltaTime;
            if (attacktimer < 0)
            {
                if (Random.Range(0, 100) < 60)
                {
                    Charge(0.5f);
                }
                else
                {
                    poop();
                }
                attacktimer = Random.Range(2f, 4f);
            }
        }

        // EnemyBrain's own animation is switched off while charging or attacking because
        // HandleCharging loads the attacking animation itself; bopping is blocked only during the
        // launch.
        enemy.handleanimations = astate != AttackState.attacking && astate != AttackState.charging;
        enemy.isboppable = astate != AttackState.attacking;
        if (astate == AttackState.idle)
        {
            KeepAwayFromOthers();
        }
    }

    private void IdleAround()
    {
        if (idleTarget == -1)
        {
            idleTarget = Random.Range(0, airpositions.Count);
        }
        else
        {
            Vector2 dist = airpositions[idleTarget] - enemy.POSITION;
            if (dist.magnitude < 1)
            {
                // Within 1 unit the target is cleared, so a new one is picked on the next frame.
                idleTarget = -1;
            }
            else
            {
                // The lerp factor of 0.5 × deltaTime turns the boss slowly toward a speed-4
                // heading; at 60 fps each frame moves about 0.8% of the way.
                idleDir = Vector2.Lerp(idleDir, dist.normalized * 4, 0.5f * Time.deltaTime);
                enemy.Move(idleDir, false);
            }
        }
    }

    /// <summary>
    /// Each other boss closer than 1 unit adds a unit vector pointing away from it. The 12 ×
    /// deltaTime lerp is far faster than IdleAround's, so separation overrides wandering.
    /// </summary>
    private void KeepAwayFromOthers()
    {
        if (enemy == null)
        {
            return;
        }
        Vector2 fleedir = Vector2.zero;
        float blockers = 0;
        for (int i = 0; i < bosses.Length; i++)
        {
            if (bosses[i] != this && bosses[i].enemy != null)
            {
                Vector2 me = enemy.POSITION - bosses[i].enemy.POSITION;
                float dist = me.magnitude;
                if (dist < 1f)
                {
                    fleedir += me.normalized;
                    blockers++;
                }
            }
        }
        if (blockers > 0.1f)
        {
            idleDir = Vector2.Lerp(idleDir, fleedir, 12 * Time.deltaTime);
        }
    }

    private void poop()
    {
        astate = AttackState.pooping;
        pooptimer = 0;
        ParticleBank.SPAWN.QuestionMark(scon, 25);
    }

    private void Handlepooping()
    {
        pooptimer += Time.deltaTime;
        // The spawn happens 0.5 s after poop() and needs a DressingSpawner; only then does the
        // state go back to idle.
        if (pooptimer > 0.5f && dress != null)
        {
            // A bat or a dropper is picked with even odds. It is kept in poops so OnDeath can
            // detach BatDied from it later.
            EnemyBrain dropping = Random.Range(0, 100) < 50 ? dress.Spawn(dress.bat, enemy.POSITION, true).GetComponent<EnemyBrain>() : dress.Spawn(dress.dropper, enemy.POSITION, true).GetComponent<EnemyBrain>();
            poops.Add(dropping);
            dropping.life.OnDeath += BatDied;
            // The creature is launched in a random direction at up to 10 units per second.
            dropping.VELOCITY = UnityEngine.Random.insideUnitCircle*10;
            DPrtcls.Spawn(3, DPrtcls.Type.sweat, transform.position, scon, dropping.VELOCITY.normalized);
            batsaround++;
            astate = AttackState.idle;
            enemy.sfx.CaveBosspoop();
        }
    }

    private void BatDied()
    {
        batsaround--;
        // Losing a spawned creature makes the boss charge the player with a 0.5 s wind-up.
        Charge(0.5f);
    }

    private void BopReaction()
    {
        Charge(0.25f);
        // This is set after Charge so it overrides the aim at the player. HandleCharging then
        // backs downward and launches upward.
        chargedir = Vector2.up;
    }

    private void Charge(float delay = 0.5f)
    {
        astate = AttackState.charging;
        chargetimer = delay;
        chargedir = (GameControls.player.POSITION - phys.POSITION).normalized;
        DPrtcls.Spawn(3, DPrtcls.Type.sweat, transform.position, scon, chargedir);
        enemy.sfx.CaveBossAggro();
    }

    private void HandleCharging()
    {
        // During the wind-up the boss loses 3% of its velocity per frame and drifts opposite
        // chargedir. Once chargetimer passes zero it clears STUNNED, launches at 20 along
        // chargedir, and reuses chargetimer as the tumble length.
        phys.VELOCITY *= 0.97f;
        enemy.Move(chargedir * -1, false);
        chargetimer -= Time.deltaTime;
        scon.SetScaleTarget(enemy.lookdir * -1, 1f, -1);
        scon.SetScale(enemy.lookdir * -1, 1f, -1);
        scon.LoadAnimation("attacking", true);
        if (chargetimer < 0)
        {
            enemy.life.STUNNED = false;
            chargetimer = 0.75f;
            astate = AttackState.attacking;
            phys.VELOCITY = chargedir * 20;
            enemy.sfx.CaveBossAttack();
        }
    }

    private void HandleTumbling()
    {
        phys.VELOCITY *= 0.97f;
        chargetimer -= Time.deltaTime;
        if (chargetimer < 0)
        {
            astate = AttackState.idle;
            scon.SetRotationTarget(Vector2.up, 0.2f);
        }
    }

    private void Tumble()
    {
        // Only a surface hit during the launch starts a tumble; hits in other states are ignored.
        if (astate == AttackState.attacking)
        {
            enemy.sfx.CaveBossWallBump();
            astate = AttackState.tumbling;
        }
    }

    private void OnHurt()
    {
        astate = AttackState.idle;
        enemy.sfx.CaveBossHurt();
    }

    private void ChargeBopped()
    {
        // This runs when the boss is hit while invincible. The closest player is hurt in the
        // current charge direction.
        Player pOSITION = GameControls.ClosestPlayer(phys.POSITION, false);
        if (pOSITION != null)
        {
            pOSITION.Hurt(chargedir);
        }
    }

    private void OnDeath()
    {
        // Detaching BatDied from surviving creatures keeps their later deaths from calling Charge
        // on the dead boss.
        for (int i = 0; i < poops.Count; i++)
        {
            if (poops[i] != null)
            {
                poops[i].life.OnDeath -= BatDied;
            }
        }

        enemy.sfx.CaveBossDeath();
        scon.flicker.sat = 0.7f;
        scon.flicker.exp = 1;
        scon.SetColors(scon.flicker.GenColor(0), -1);
    }
}
