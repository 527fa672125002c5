/*
 * A circle-bodied platformer mover builds its own Rigidbody2D in Awake. Each physics step it
 * probes overlapping wall, ground and roof colliders and reads their SurfaceBrain to set the wall
 * direction, grounded state, facing and a rotation. Grace timers let jumps and wall jumps be used
 * shortly after leaving a surface. Move and Jump are called from outside, and events report
 * landings, the kinds of jump, hitting a wall and starting or stopping movement.
 */
using UnityEngine;

public class PlatformerBrain : MonoBehaviour
{

    public Rigidbody2D body;
    public CircleCollider2D circ;

    public float movespeed;
    public float jumpheight;
    public float weight;

    public float airdrag;
    public float grounddrag;

    public int doublejumps;



    public bool canwallslide = true;

    public bool allowAirTurn;

    public bool facingright;



    public bool moving;
    public bool jumping;
    public bool grounded;
    public bool canmove;
    public bool checkForRoof;


    public int currentjumpcount;
    public int walldir;

    public SurfaceBrain lastSurface;

    public WaterSwimmer swimming;

    public float collisionrotation;
    public float collisionRotationMod;

    public float airtime;

    float walljumptimer;
    float ongroundtimer;

    /// <summary>
    /// Length of the grace windows set by OnWall and OnGround, during which CANWALLJUMP or GROUNDED
    /// still read true.
    /// </summary>
    public float statedelay = 0.25f;

    float wallstickytimer;
    public float stickytime = 0.2f;

    int lastwalldir;

    public event PlatformerBrain.PlatformerEvent OnLanded;
    public event PlatformerBrain.PlatformerEvent OnJumped;
    public event PlatformerBrain.PlatformerEvent OnDoubleJumped;
    public event PlatformerBrain.PlatformerEvent OnWallJumped;
    public event PlatformerBrain.PlatformerEvent OnHitWall;
    public event PlatformerBrain.PlatformerEvent OnStartMoving;
    public event PlatformerBrain.PlatformerEvent OnStopMoving;
    public delegate void PlatformerEvent();


    public Vector2 VELOCITY
    {
        get
        {
            if (body == null) return Vector2.zero;

            return body.velocity;
        }
        set
        {
            body.velocity = value;
        }
    }

    public Vector2 POSITION
    {
        get
        {

            return body.position;
        }

        set
        {
            body.position = value;
        }
    }

    public bool CANDOUBLEJUMP
    {
        get
        {
            // With doublejumps 2, this allows two air jumps before AirJump's counter reaches the
            // limit.
            return currentjumpcount < doublejumps;
        }

        set
        {
            // Setting true restores every air jump; setting false uses them all up.
            if (value)
            {
                currentjumpcount = 0;
            }
            else
            {
                currentjumpcount = doublejumps;
            }
        }
    }

    public bool CANWALLJUMP
    {
        get
        {
            return (walljumptimer > 0);
        }
    }

    public bool ONWALL
    {
        get
        {
            return (walldir != 0);
        }
    }



    public bool GROUNDED
    {
        // Reads the grace timer, not the grounded field, so it stays true for statedelay seconds
        // after leaving the ground.
        get { return ongroundtimer >= 0; }

        set
        {
            ongroundtimer = value ? 0.25f : 0;
        }

    }

    public float GROUNDEDTIMER
    {
        get { return ongroundtimer; }
    }

    public int LOOKDIR
    {
        get { return facingright ? 1 : -1; }

    }

    public void Awake()
    {
        circ = GetComponent<CircleCollider2D>();
        body = gameObject.AddComponent<Rigidbody2D>();
        body.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        body.constraints = RigidbodyConstraints2D.FreezeRotation;
        body.gravityScale = weight;
        canmove = true;
    }

    void Start()
    {
        swimming = WaterSwimmer.CreateWaterCollider(gameObject);
    }

    void Update()
    {

        // Timers stop counting once they drop below -0.1, so they stay near that value rather than
        // falling without end.
        if (walljumptimer > -0.1f)
        {
            walljumptimer -= Time.deltaTime;
        }
        if (ongroundtimer > -0.1f)
        {
            ongroundtimer -= Time.deltaTime;
        }
        if (wallstickytimer > -0.1f) wallstickytimer -= Time.deltaTime;
        else lastwalldir = 0;


    }


    void FixedUpdate()
    {
        // Trigger bodies and bodies more than the given margin off screen skip all surface checks.
        if (circ.isTrigger) return;
        if (!CAM.ONSCREEN(POSITION, Vector2.one * 4)) return;

        // True if the previous step ended airborne; OnGround uses it to decide whether this counts
        // as a landing.
        bool landed = !grounded;

        grounded = false;

       collisionrotation = 0f;

        Vector2 CIRC = (Vector2)(transform.position - new Vector3(0, 0, 0));
        float rad = circ.radius;

        // The wall probe is 0.05 wider than the collider, so walls just touching the circle still
        // count.
        Collider2D[] col = Physics2D.OverlapCircleAll(CIRC, rad + 0.05f, (int)GameSettings.SETTINGS.wallmask);
        int length = col.Length;

        int dir = 0;
        int lookdir = LOOKDIR;

        int t_walldir = walldir;
        walldir = 0;

        // Walls are ignored during the ground grace window, so a slope or ledge edge does not read
        // as a wall right after leaving it.
        if (canwallslide && !GROUNDED)
        {
            for (int i = 0; i < length; i++)
            {
                if (col[i].gameObject != gameObject)
                {


                    lastSurface = col[i].gameObject.GetComponent<SurfaceBrain>();

                    if (lastSurface != null)
                    {
                        // If a collider has no SurfaceBrain, dir keeps the value from the previous
                        // collider in this loop, or 0 if there was none.
                        dir = Mathf.RoundToInt(lastSurface.normal.x);
                    }

                    // With a normal of +1 in x this faces right, which is along the wall's normal.
                    facingright = dir == 1;
                    OnWall(dir);

                    if (lastSurface != null)
                    {
                        collisionrotation = lastSurface.collisionRotation + collisionRotationMod;
                    }

                }
            }

            // OnHitWall fires only when the previous step had no wall and this one has.
            if(t_walldir == 0 && walldir != 0)
            {
                if(OnHitWall!=null) OnHitWall();
            }

        }

        col = Physics2D.OverlapCircleAll(CIRC, rad, (int)GameSettings.SETTINGS.groundmask);
        length = col.Length;
        for (int i = 0; i < length; i++)
        {
            if (col[i].gameObject != gameObject)
            {
                SurfaceBrain b = col[i].gameObject.GetComponent<SurfaceBrain>();

                // Only surfaces whose stored normal points upward count as ground, so walls and
                // roofs in the ground mask are ignored.
                if (b != null && b.surfacenormal.y > 0)
                {
                    lastSurface = b;
                    OnGround(landed);
                    // The -90 turns the surface's rotation into the rotation for standing on it.
                    collisionrotation = lastSurface.collisionRotation + collisionRotationMod - 90;
                }
            }
        }

        if (checkForRoof)
        {

            col = Physics2D.OverlapCircleAll(CIRC, rad, (int)GameSettings.SETTINGS.roofmask);
            length = col.Length;
            for (int i = 0; i < length; i++)
            {
                if (col[i].gameObject != gameObject)
                {


                    lastSurface = col[i].gameObject.GetComponent<SurfaceBrain>();
                    // Roof rotation comes from the collider's transform rather than a
                    // SurfaceBrain, turned 180 degrees to face down.
                    collisionrotation = col[i].gameObject.transform.rotation.eulerAngles.z + 180 + collisionRotationMod;


                }
            }

        }





        if (grounded)
        {

            dir = lookdir;

            airtime = 0;

            if (dir < 0)
            {

                facingright = false;
            }

            if (dir > 0)
            {
                facingright = true;
            }
        }
        else
        {
            airtime += Time.deltaTime;
        }





        // Applied every step so changes to weight take effect.
        body.gravityScale = weight;

    }

    void OnCollisionStay2D(Collision2D c)
    {
        if (checkForRoof && ((1 << c.gameObject.layer) & (int)GameSettings.SETTINGS.roofmask) != 0)
        {
            // Each contact step with a roof pushes the body down by 0.5, which pulls it away from
            // the ceiling.
            body.velocity += new Vector2(0, -0.5f);
            lastSurface = c.gameObject.GetComponent<SurfaceBrain>();
        }
    }

    public void OnWall(int dir)
    {
        walldir = dir;
        jumping = false;
        walljumptimer = statedelay;
        // Touching a wall restores all air jumps and opens the wall jump window.
        currentjumpcount = 0;
    }

    public void OnGround(bool landed)
    {
        // If several ground colliders overlap, the first OnGround call sets the grace timer, so
        // GROUNDED becomes true and the event cannot fire twice in one step. The airtime check
        // keeps short hops under 0.25 s from counting as landings.
        if(landed && !GROUNDED && airtime > 0.25f)
        {
            if (OnLanded != null) OnLanded();
        }

        currentjumpcount = 0;
        jumping = false;
        grounded = true;
        walldir = 0;
        ongroundtimer = statedelay;
    }
    

    public void AirJump(float mod = 1, bool invokeEvents = true)
    {
        if (invokeEvents)
        {

           
            // Event choice follows the state before the jump: airborne without a wall window is a
            // double jump, an open wall window is a wall jump, anything else is a plain jump.
            if (!GROUNDED && !CANWALLJUMP && OnDoubleJumped != null) 
            {
                OnDoubleJumped(); 
            }
            else if(CANWALLJUMP && OnWallJumped != null) 
            {
                OnWallJumped();
            }
            else if (OnJumped != null)
            {
                OnJumped();
            }

        }

        // Only true air jumps use up the counter; ground and wall jumps do not.
        if(!GROUNDED && !CANWALLJUMP)
        {
            currentjumpcount++;
        }

        // Setting the timers to -1 closes every grace window at once, so the same ground or wall
        // cannot be used for a second jump.
        ongroundtimer = walljumptimer = wallstickytimer = -1;
        grounded = false;
        jumping = true;

        // With jumpheight 10, mod 1 and lastwalldir 1, x velocity gains 10 along the wall normal
        // and y becomes 10 + 1 = 11; with no remembered wall, y is just 10.
        body.velocity = new Vector2(body.velocity.x + (lastwalldir * jumpheight * mod), jumpheight * mod + (Mathf.Abs(lastwalldir) * jumpheight*0.1f*mod));
        walldir = 0;
        lastwalldir = 0;
    }

    public void Jump()
    {
        // Allowed while in the ground grace window, with air jumps left, or while the wall jump
        // window is open.
        if (GROUNDED ||
            CANDOUBLEJUMP
            || walljumptimer > 0)
        {
            AirJump();
        }
    }

    public void Move(float dir, bool jump = false)
    {

        if (canmove)
        {
            bool startedmoving = moving;

            float drag = grounddrag;
            if (!grounded)
            {
                drag = airdrag;
            }


            // drag acts as a blend factor: with drag 0.2, movespeed 5, dir 1 and x velocity 0, x
            // becomes 1 this call; 1 would snap to full speed at once.
            body.velocity = Vector2.Lerp(body.velocity, new Vector2(dir * movespeed, body.velocity.y), drag);
            moving = false;
            if (Mathf.Abs(dir) > 0.01f)
            {
                moving = true;

                if (grounded||allowAirTurn)
                {
                    if (dir < 0 && facingright)
                    {
                        facingright = false;

                    }

                    if (dir > 0 && !facingright)
                    {
                        facingright = true;

                    }
                }

            }

            if (jump)
            {
                Jump();
            }

            // Compares moving before and after this call, so each event fires only on a change.
            if (!startedmoving && moving && OnStartMoving != null) OnStartMoving();
            if (startedmoving && !moving && OnStopMoving != null) OnStopMoving();

            if (!jump)
            {


                // True only when rounded input is opposite to walldir: walldir 1 with dir -1 gives
                // |-1-1| = 2; no input gives 1, which does not count.
                bool pressingaway = Mathf.Abs(Mathf.RoundToInt(dir) - walldir) > 1;

                if (ONWALL && pressingaway)
                {
                    // Remembers the wall side for stickytime seconds, so a jump soon after still
                    // gets AirJump's sideways push.
                    wallstickytimer = stickytime;
                    lastwalldir = walldir;
                }

                if (wallstickytimer > 0)
                {
                    float yvel = body.velocity.y;
                    if (yvel < 0)
                    {
                        yvel *= pressingaway ? 0.5f : 0.7f;
                    }

                    // While sticky, x velocity is held at one unit against the wall normal and
                    // falling is slowed: y -4 becomes -2 when pressing against the normal,
                    // otherwise -2.8.
                    body.velocity = new Vector2(-lastwalldir, yvel);
                }

            }
        }



    }









}
