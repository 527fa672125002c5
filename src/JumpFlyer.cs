/*
 * A walker that patrols ground, jumps at walls, ledges and on a timer, and may switch to flight at
 * the top of a jump. In flight a FlyingBall component drives it and its weight is zero. Flight
 * ends when a downward ray, growing one unit per second in the air, finds a surface or when the
 * walker lands again. SetFlying is the one switch that keeps isFlying, FlyingBall.enabled, weight,
 * breathing settings and the idle timers in step.
 */
using UnityEngine;

public class JumpFlyer : MonoBehaviour {

    public LayerMask surfaceMask;
    Rigidbody2D rb;
    PhysicsObject phys;
    bool grounded;
    bool isFlying;
    FlyingBall flying;
    AnimContainer anim;
    SCON scon;
    LifeShit life;
    SoundEffectsBank sfx;

    public float movespeed = 5f;
    public float jumpheight = 10f;
    int lookdir = 1;
    float randomJumpTimer = -1;
    float flyingtime;
    bool jumping;
    float idletime;

    // Use this for initialization
    void Start () {
        scon = GetComponentInChildren<SCON>();
        life = GetComponent<LifeShit>();

        rb = GetComponent<Rigidbody2D>();
        phys = GetComponent<PhysicsObject>();
        flying = GetComponent<FlyingBall>();
        sfx = GetComponent<SoundEffectsBank>();

        // FlyingBall stays off until SetFlying turns it on.
        flying.enabled = false;

        anim = GetComponent<AnimContainer>();
        anim.BRAIN.AddAnimation("walking", 34, 6);
        anim.BRAIN.AddAnimation("flying", 40, 6);
        anim.BRAIN.AddAnimation("hurt", 46, 4);
        anim.BRAIN.AddAnimation("falling", 66, 4);
        anim.BRAIN.SetSortingOrder(-1000);

        if (Random.Range(0, 100) < 50) {
            lookdir *= -1;
        }

        life.OnHurt += OnHurt;
        life.OnDeath += OnDeath;
    }
    void Update()
    {
        // During cutscenes or when CAM.ONSCREEN rejects the position, the enemy is frozen in its
        // last state.
        if (CutsceneManager.CUTSCENE
            || !CAM.ONSCREEN(transform.position, Vector2.one * 3))
        {
            return;
        }

        // A stunned enemy spins freely in the air, shows the hurt animation and skips all movement
        // decisions.
        if (life.STUNNED)
        {
            phys.setAirRotation = true;
            anim.BRAIN.LoadAnimation("hurt", -1, false);
            return;
        }

        CheckIfGrounded();

        if (grounded && !jumping && !isFlying)
        {
            Movement();
        }

        if (jumping)
        {
            // Falling velocity marks the apex: a coin flip decides flight, and jumping is cleared
            // either way so the choice is made once per jump.
            if (rb.velocity.y < 0)
            {
                if (Random.Range(0, 100) < 50)
                {
                    SetFlying(true);
                }
                jumping = false;
            }
        }

        // Facing follows horizontal velocity; Mathf.Sign returns 1 for zero, so a still enemy
        // faces right.
        anim.LOOKDIR = (int)Mathf.Sign(rb.velocity.x);
        phys.setAirRotation = false;

        if (isFlying)
        {
            anim.BRAIN.LoadAnimation("flying", -1, false);
            FlyingBehaviour();
        }
        else if (jumping)
        {
            anim.BRAIN.LoadAnimation("falling", -1, false);
        }
        else if (grounded)
        {
            // The walking animation waits until the one-second idle pause after a state switch is
            // over.
            if (idletime > 1f)
            {
                anim.BRAIN.LoadAnimation("walking", -1, false);
            }
        }
        else
        {
            anim.BRAIN.LoadAnimation("idle", -1, false);
        }
    }

    void LateUpdate()
    {
        anim.BRAIN.SetColor(scon.GetColor(0));        
    }

    void FlyingBehaviour()
    {
        flyingtime += Time.deltaTime;
        Vector2 pos = transform.position;
        // The ray length equals seconds flown, e.g. after 2.5 seconds any surface within 2.5 units
        // below ends flight.
        RaycastHit2D r = Physics2D.Raycast(pos, Vector2.down, flyingtime, surfaceMask);
        if (r.collider != null)
        {
            SetFlying(false);
        }
        else
        {
            Debug.DrawRay(pos, Vector2.down * flyingtime, Color.black);
        }
    }

    /// <summary>
    /// Two rays, at the centre and one radius up, look one unit ahead for walls; a third looks down
    /// one radius ahead for floor. A missing floor jumps 33% of the time, turns in half the
    /// remaining cases (about 33.5% overall) and walks on otherwise. A turn request jumps or
    /// reverses on a coin flip. With no turn pending, a jump fires whenever randomJumpTimer is
    /// below zero, and the timer is reset to 1 second.
    /// </summary>
    void Movement()
    {
        bool turn = false;
        bool jump = false;
        Vector2 pos = transform.position;
        Vector2 checkPos = Vector2.up * phys.radius;
        if (Physics2D.Raycast(pos + checkPos, Vector2.right * lookdir, 1f, surfaceMask).collider != null)
        {
            turn = true;
        }
        if (Physics2D.Raycast(pos, Vector2.right * lookdir, 1f, surfaceMask).collider != null)
        {
            turn = true;
        }
        if (Physics2D.Raycast(pos + Vector2.right * lookdir * phys.radius, Vector2.down, phys.radius + 0.2f, surfaceMask).collider == null)
        {
            if (Random.Range(0, 100) < 33)
            {
                jump = true;
            }
            else if (Random.Range(0, 100) < 50)
            {
                turn = true;
            }
        }

        if (turn)
        {
            if (Random.Range(0, 100) < 50)
            {
                jump = true;
            }
            else
            {
                lookdir *= -1;
            }
        }
        else if (randomJumpTimer < 0)
        {
            jump = true;
            randomJumpTimer = 1f;
        }

        Vector2 vel = rb.velocity;
        if (jump)
        {
            vel.y = jumpheight;
            jumping = true;
            sfx.JumpFlyJump();
        }

        float multi = 1;
        // Until idletime reaches 1 second, the target speed is 0 and the jump timer is frozen;
        // SetFlying clears idletime, so each landing starts with a one-second pause, as does the
        // first second after spawning.
        if (idletime < 1)
        {
            multi = 0;
            idletime += Time.deltaTime;
        }
        else
        {
            randomJumpTimer -= Time.deltaTime;
        }
        // Horizontal speed eases toward lookdir times movespeed, while the vertical speed set by a
        // jump is kept.
        vel.x = Mathf.Lerp(vel.x, lookdir * movespeed * multi, 6f * Time.deltaTime);
        rb.velocity = vel;
    }

    void CheckIfGrounded()
    {
        RaycastHit2D r = Physics2D.Raycast(transform.position, Vector2.down, phys.radius + 0.1f, surfaceMask);
        bool wasGrounded = grounded;

        if (r)
        {
            grounded = true;
        }
        else
        {
            grounded = false;
        }

        // Only the step from airborne to grounded ends flight, so standing still does not call
        // SetFlying every frame.
        if (!wasGrounded && grounded)
        {
            SetFlying(false);
        }
    }

    void SetFlying(bool v = true)
    {
        // Timers reset only on a real change, and the start sound plays only when going from
        // walking to flying.
        if (isFlying != v)
        {
            flyingtime = 0;
            idletime = 0;
        }

        if (!isFlying && v)
        {
            sfx.JumpFlyStartFlying();
        }
        isFlying = v;
        flying.enabled = isFlying;
        // Weight is 0 in flight so FlyingBall can hold it up, and 3 on foot.
        phys.SetWeight(v ? 0 : 3);
        anim.BRAIN.BRTHNG.drunkIntensity = v ? -6 : -1;
        anim.BRAIN.BRTHNG.rotationIntensity = v ? 15 : 5;
    }

    void OnHurt() { sfx.JumpFlyHurt(); }
    void OnDeath() { sfx.JumpFlyDeath(); }
}
