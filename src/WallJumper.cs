/*
 * A runner that walks along floors, jumps at ledges and walls, and while airborne rebounds off
 * walls a random 3 to 9 times per landing. Each jump drops movespeed to a random value between -15
 * and 0. It then climbs back at 6 per second to a cap of 6. This delays walking, since Movement
 * returns while movespeed is negative, and it also drives the animation choice and exposure.
 * LateUpdate copies the SCON colour to the animation each frame.
 */
using UnityEngine;

public class WallJumper : MonoBehaviour {

    public LayerMask surfaceMask;
    AnimContainer anim;
    int lookdir = 1;
    public float jumpheightMin = 7;
    public float jumpheightMax = 15f;

    public float movespeed;
    public float jumpheight;

    CollisionHelper col;
    SoundEffectsBank sfx;

    int walljumps;

    SCON scon;
    LifeShit life;

    bool jumping;
    float turntimer;

    // Use this for initialization
    void Start()
    {
        sfx = GetComponent<SoundEffectsBank>();
        life = GetComponent<LifeShit>();
        scon = GetComponentInChildren<SCON>();
        scon.SetScaleFully(0, 0);
        anim = GetComponent<AnimContainer>();
        col = GetComponent<CollisionHelper>();
        anim.BRAIN.AddAnimation("run", 56, 6);
        anim.BRAIN.AddAnimation("hurt", 62, 4);
        anim.BRAIN.SetSortingOrder(-1000);

        life.OnHurt += OnHurt;
        life.OnDeath += OnDeath;
    }
    void Update()
    {
        if (CutsceneManager.CUTSCENE
            || !CAM.ONSCREEN(transform.position, -Vector2.one * 3))
        {
            return;
        }

        if (jumping)
        {
            if (col.VEL.y < 0)
            {
                jumping = false;
            }
        }
        // Skipping the ground ray while rising keeps the floor just left from marking the enemy
        // grounded again, which Jump's grounded = false prevents.
        if (!jumping)
            CheckIfGrounded();
        if (grounded)
        {
            Movement();
        }
        else
        {
            CheckForWallJumps();
        }
        anim.LOOKDIR = lookdir;
        // From -15 it takes 2.5 seconds to reach 0 and walk again, and 3.5 seconds to reach the
        // cap of 6.
        movespeed += Time.deltaTime * 6;
        if (movespeed > 6)
        {
            movespeed = 6;
        }
        if (life.STUNNED)
        {
            anim.BRAIN.LoadAnimation("hurt", -1, false);
        }
        else if (grounded && movespeed < 2f)
        {
            anim.BRAIN.LoadAnimation("idle", -1, false);
        }
        else
        {
            anim.BRAIN.LoadAnimation("run", -1, false);
        }
        // Exposure falls as speed rises: 0.7 at full speed of 6, 1.75 at -15 just after a jump.
        anim.BRAIN.EXPOSUREMOD = 1 - (movespeed / 20f);
    }

    void LateUpdate()
    {
        anim.BRAIN.SetColor(scon.GetColor(0));
    }

    void Movement()
    {
        if (movespeed < 0)
        {
            return;
        }
        // The wall-jump allowance refills to 3 to 9 on every walking frame, since the int
        // Random.Range excludes 10.
        walljumps = Random.Range(3, 10);
        bool turn = false;
        bool jump = false;
        Vector2 pos = transform.position;
        Vector2 checkPos = Vector2.up * col.PHYS.radius;
        // Wall probes reach further at speed: 1.5 units at the cap of 6.
        float checkdist = movespeed * 0.25f;
        if (Physics2D.Raycast(pos + checkPos, Vector2.right * lookdir, checkdist, surfaceMask).collider != null)
        {
            turn = true;
        }
        if (Physics2D.Raycast(pos, Vector2.right * lookdir, checkdist, surfaceMask).collider != null)
        {
            turn = true;
        }
        // No floor one radius ahead means a jump at once instead of walking off the ledge.
        if (Physics2D.Raycast(pos + Vector2.right * lookdir * col.PHYS.radius, Vector2.down, col.PHYS.radius + 0.2f, surfaceMask).collider == null)
        {
            Jump();
        }
        else
        {
            if (turntimer > 0)
            {
                turntimer -= Time.deltaTime;
            }
            if (turn)
            {
                // A wall ahead reverses direction only if the turn timer has run out and a coin
                // flip agrees; otherwise it jumps, so it can't flip back and forth faster than
                // every 0.1 to 1 seconds.
                if (turntimer <= 0 && Random.Range(0, 100) < 50)
                {
                    lookdir *= -1;
                    turntimer = Random.Range(0.1f, 1f);
                }
                else
                {
                    jump = true;
                }
            }

            Vector2 vel = col.PHYS.BODY.velocity;
            if (jump)
            {
                Jump();
            }
            else
            {
                vel.y = col.PHYS.BODY.velocity.y;
                vel.x = Mathf.Lerp(vel.x, lookdir * Mathf.Max(0, movespeed), 12f * Time.deltaTime);
                col.PHYS.BODY.velocity = vel;
            }
        }
    }

    /// <summary>
    /// Sets a random vertical speed between the min and max, keeps horizontal speed, and marks the
    /// enemy airborne; the negative movespeed then blocks walking until it recovers.
    /// </summary>
    void Jump()
    {
        jumpheight = Random.Range(jumpheightMin, jumpheightMax);
        Vector2 v = col.PHYS.BODY.velocity;
        v.y = jumpheight;
        col.PHYS.BODY.velocity = v;

        jumping = true;
        grounded = false;
        movespeed = Random.Range(-15f, 0);

        for (int i = 0; i < 3; i++)
        {
            DPrtcls.Spawn(DPrtcls.Type.directedexplosion, col.POS + Vector2.down * 0.25f, scon, Vector2.up + Random.insideUnitCircle);
        }

        sfx.WallJumperJump();
    }

    void CheckForWallJumps()
    {
        if (walljumps <= 0)
        {
            return;
        }
        float checkrange = 0.2f;
        if (grounded)
        {
            checkrange = 1;
        }
        RaycastHit2D jump = Physics2D.Raycast(transform.position, Vector2.right * lookdir * 0.7f, col.PHYS.radius + checkrange, surfaceMask);
        bool j = jump.collider != null;
        if (j)
        {
            jumpheight = Random.Range(jumpheightMin, jumpheightMax);
            Vector2 v = col.PHYS.BODY.velocity;
            // The rebound mixes the wall normal with an upward part sized by the jump, e.g. height
            // 10 against a normal of (-1, 0) gives (-1, 1.5), normalised to about (-0.55, 0.83),
            // then scaled to about (-5.5, 8.3).
            v = (jump.normal + Vector2.up * jumpheight * 0.15f).normalized * jumpheight;
            col.PHYS.BODY.velocity = v;
            walljumps--;
            // Turning to face away from the wall points the next probe at the opposite wall, so
            // chained jumps zigzag upward.
            lookdir *= -1;

            for (int i = 0; i < 3; i++)
            {
                DPrtcls.Spawn(DPrtcls.Type.directedexplosion, jump.point + jump.normal * 0.25f, scon, jump.normal + Random.insideUnitCircle);
            }

            sfx.WallJumperWallJump();
        }
    }

    bool grounded;

    void CheckIfGrounded()
    {
        // Grounded only when surface lies within 0.1 beyond the radius straight below the centre.
        RaycastHit2D r = Physics2D.Raycast(transform.position, Vector2.down, col.PHYS.radius + 0.1f, surfaceMask);
        if (r)
        {
            grounded = true;
        }
        else
        {
            grounded = false;
        }
    }

    void OnHurt() { sfx.WallJumperHurt(); }
    void OnDeath() { sfx.WallJumperDeath(); }
}
