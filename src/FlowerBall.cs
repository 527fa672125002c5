/*
 * A ball rests at its start position, grows after a delay and then floats upward. A player landing
 * on it from above is launched upward with a fresh double jump, and the ball pops and resets.
 * Update runs a delay clock through its phases: regrow, float, then expire after a random
 * lifetime. StopFloating is the single reset path for popping, hitting a surface, boss contact and
 * expiry. A static counter shared by every flower ball sets the index passed to the pop and grow
 * sounds.
 */
using UnityEngine;

public class FlowerBall : MonoBehaviour
{
    public float movementspeed = 1;

    SCON scon;
    PhysicsObject phys;
    Vector2 startpos;

    SoundEffectsBank sfx;

    bool floating;

    public float delay;

    float lifetime;
    float speed;

    float dimdelay;

    /// <summary>
    /// Holds 1 or -1 and is used as the x scale. StopFloating flips it with a 50% chance on each
    /// reset, so the ball appears mirrored at random.
    /// </summary>
    int ld = 1;

    /// <summary>
    /// Static, so it is shared by every FlowerBall. Each on-screen pop increments it, and
    /// StartFloating passes it plus 7 to the grow sound.
    /// </summary>
    static int flowerballpopindex = 0;

    void Start()
    {
        sfx = gameObject.AddComponent<SoundEffectsBank>();

        scon = GetComponentInChildren<SCON>();
        phys = GetComponent<PhysicsObject>();

        scon.AddAnimation("ball", 243, 6, true);
        scon.AddAnimation("grounded", 249, 6, true);

        scon.SetScale(0, 0, -1);
        scon.SetScaleTarget(ld, 1, -1);

        startpos = transform.position;
        // Here floating is still false and delay is 0, so this only sets the resting state:
        // weight, start position, zero scale, lifetime and speed.
        StopFloating();

        // A negative start delay staggers the balls. For example, -12 means the regrow phase
        // begins about 13 seconds in.
        delay = UnityEngine.Random.Range(-20f, 0f);

        phys.OnHitSurface += phys_OnHitSurface;


        lights = GetComponent<LightCreator>();

        if (CurrentLevelCounter.IsLevel("SpaceSally"))
        {
            scon.SetSortingLayers(-2100, 1);
        }
    }

    void phys_OnHitSurface()
    {
        // Only surfaces whose normal has y below 0.2 reset the ball, which means walls and
        // ceilings but not floors.
        if (phys.LATESTSURFACE.surfacenormal.y < 0.2f)
        {
            StopFloating();
        }
    }
    void OnCollisionEnter2D(Collision2D c)
    {
        if (c.gameObject.CompareTag(BigBossHitbox.BOSSTAG))
        {
            StopFloating();
        }
    }

    LightCreator lights;

    void Update()
    {
        if (floating)
        {
            // Two lerps per frame: the first damps toward rest, the second pulls toward an upward
            // drift of speed times movementspeed.
            phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, Vector2.zero, 0.25f * Time.deltaTime);

            phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, Vector2.up * speed * movementspeed, 0.75f * Time.deltaTime);
        }
        else
        {
            // While resting and the player is wrecked, the lights dim and dimdelay is re-rolled
            // each frame, so dimming continues up to 2 seconds afterwards. The return also stops
            // the delay clock.
            if (GameControls.player.WRECKED)
            {
                lights.Dim();
                dimdelay = UnityEngine.Random.Range(0f, 2f);
                return;
            }
        }
        if (dimdelay > 0)
        {
            lights.Dim();
            dimdelay -= Time.deltaTime;
        }

        // Phases run by delay. Past lifetime (18 to 23 s), a floating ball resets. Above 4 s it
        // starts floating. Between 1 and 4 s it grows back to full scale.
        if (delay > lifetime)
        {
            if (floating)
            {
                StopFloating();
            }
        }
        else if (delay > 5f - 1f)
        {
            if (!floating)
            {
                StartFloating();
            }
        }
        else if (delay > 1f)
        {
            if (!floating)
            {
                scon.SetScaleTarget(ld, 1f, -1);
            }
        }

        delay += Time.deltaTime;
    }

    void FixedUpdate()
    {
        if (floating)
        {
            PlayerBopping();
        }
    }

    void PlayerBopping()
    {
        // If the player is grounded or moving up, the ball is only dragged along at half their
        // velocity. If the player is falling onto it, it bounces them.
        if (GameControls.OnPlayer(gameObject, 0.25f))
        {
            if (GameControls.player.plat.GROUNDED || GameControls.player.plat.VELOCITY.y > 0)
            {
                GetPushed();
            }
            else
            {
                PushPlayer();
            }
        }
    }

    void GetPushed()
    {
        phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, GameControls.player.plat.VELOCITY * 0.5f, 12f * Time.deltaTime);
    }

    void PushPlayer()
    {
        if (!GameControls.player.WRECKED)
        {
            // A wrecked player is not launched, but the ball still pops.
            GameControls.player.plat.VELOCITY = Vector2.up * 15;
            GameControls.player.plat.CANDOUBLEJUMP = true;
        }

        StopFloating();

        DPrtcls.Spawn(3, DPrtcls.Type.blood, transform.position, scon, Vector2.down * 0.5f);
    }

    void StartFloating()
    {
        scon.LoadAnimation("ball", true);
        phys.SetWeight(0);

        scon.SetScale(ld * 1.4f, 0.7f, -1);

        floating = true;



        sfx.FlowerGrow(flowerballpopindex + 7);
    }

    void StopFloating()
    {
        // Pop particles and the sound play only when the ball was floating and is on screen, so
        // the reset from Start is silent.
        if (floating && CAM.ONSCREEN(transform.position, Vector2.one))
        {
            Vector2 pos = transform.position;

            DPrtcls.Spawn(DPrtcls.Type.sweat, pos, scon, Vector2.down * 0.5f);
            DPrtcls.Spawn(DPrtcls.Type.sweat, pos, scon, UnityEngine.Random.insideUnitCircle * 0.25f);
            
            DPrtcls.Spawn(3, DPrtcls.Type.flare, pos, scon, Vector2.down * 2);
            DPrtcls.Spawn(DPrtcls.Type.smallexplosion, pos, scon);

            sfx.FlowerBop(flowerballpopindex);
            flowerballpopindex++;
        }

        floating = false;

        scon.LoadAnimation("grounded", true);

        phys.SetWeight(3);

        scon.SetScaleFully(0, 0);

        phys.POSITION = startpos;
        phys.VELOCITY = Vector2.zero;

        // Restarts the phase clock near zero, so the ball regrows about a second later and floats
        // again about four seconds later.
        if (delay > 0)
            delay = UnityEngine.Random.Range(-0.5f, 0.5f);

        if (Random.Range(0,100) < 50)
        {
            ld *= -1;
        }

        lifetime = UnityEngine.Random.Range(18f, 23f);
        speed = UnityEngine.Random.Range(0.8f, 1.2f);
    }
}
