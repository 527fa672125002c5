/*
 * Runs the death boss's death sequence and keeps agents and pickups pushed away from its body on
 * every frame. Die freezes the body at a given position, makes its hitbox a trigger, and picks a
 * resting point near the player that stays clear of roof, ground and walls. Update then spawns
 * particles, steers the body back inside the level if it has drifted out, hands the camera to it
 * after 1.1 s, and drops it under strong gravity at 3 s. After 15 s, once score counting is over,
 * time is nearly stopped and a special level is loaded once.
 */
using UnityEngine;

public class DeathBossCarcass : MonoBehaviour
{
    public Transform pushPos;
    /// <summary>
    /// This is true from Die onward, and nothing in this class clears it.
    /// </summary>
    public bool ACTIVE
    {
        get { return dead; }
    }

    [SerializeField]
    private AnimationBrain[] eyes;
    [SerializeField]
    private AnimationBrain head;
    float timer = 0;
    float falltimer = 0;
    private bool dead;
    private Rigidbody2D body;
    private PolygonCollider2D hitbox;
    private LevelChunks lc;
    private CameraBrain cam;
    private SoundEffectsBank sfx;
    private float nextleveltimer = 0;
    private bool loadedLevel = false;
    private Vector2 deathPos;
    void Awake()
    {
        hitbox = GetComponentInChildren<PolygonCollider2D>();
        body = GetComponentInParent<Rigidbody2D>();
    }
    void Start()
    {
        sfx = gameObject.AddComponent<SoundEffectsBank>();
        cam = FindObjectOfType<CameraBrain>();
        lc = FindObjectOfType<LevelChunks>();
        head.scon.AddAnimation("idle", 6, 6, true);
        head.scon.SetScaleFully(-1, 1);
        for (int i = 0; i < eyes.Length; i++)
        {
            eyes[i].scon.AddAnimation("idle", 0, 6, true);
        }

    }
    void Update()
    {
        if (dead)
        {
            nextleveltimer += Time.deltaTime;
            // The load waits for score counting to finish; loadedLevel keeps the load from
            // repeating on later frames.
            if (nextleveltimer > 15 && !ScoreDisplayBehaviour.COUNTING)
            {
                Time.timeScale = 0.001f;
                if (!loadedLevel)
                {
                    loadedLevel = true;
                    CurrentLevelCounter.LoadSpecialLevel("SpaceSally");
                }
            }
            falltimer += Time.deltaTime;
            timer -= Time.deltaTime;
            if (falltimer > 1.1f)
            {
                cam.HighjackCamera(body.position);
            }
            if (falltimer > 3)
            {
                // A gravity scale below 0.1 means the fall hasn't started; StartFalling raises it
                // to 6, so this runs once.
                if(body.gravityScale < 0.1f)
                {
                    StartFalling();
                }
            }
            else
            {
                if (falltimer > 1)
                {
                    // Outside the level, with a 1.5 margin, falltimer is held at 1, which delays
                    // both the camera takeover and the fall. The target speed is 10 × the distance
                    // clamped to 1; for example, being 0.5 units away gives 5.
                    if (!GameControls.InsideLevel(body.position, 1.5f))
                    {
                        falltimer = 1;
                        Vector2 m = GameControls.ClosestInsidePosition(deathPos, 1.5f) - body.position;
                        m = (m.normalized*Mathf.Clamp01(m.magnitude));
                        body.velocity = Vector2.Lerp(body.velocity, m*10 , 6 * Time.deltaTime);
                    }
                    else
                    {
                        body.velocity = Vector2.Lerp(body.velocity, Vector2.zero, 6 * Time.deltaTime);
                    }
                }
                // Particle bursts come every 0.1 to 0.3 s during the first 3 s.
                if (timer < 0)
                {
                    Particles();
                    timer = Random.Range(0.1f, 0.3f);
                }
            }
            timer -= Time.deltaTime;
        }
        // This runs whether or not the boss is dead.
        GameControls.PushOut(GameSettings.SETTINGS.agentmask, pushPos.position, 2.2f, 2.4f, true);
        GameControls.PushOut(GameSettings.SETTINGS.pickupmask, pushPos.position, 2.2f, 2.4f, true);

    }

    private void StartFalling()
    {
        // Free rotation, lower mass and a solid collider let the carcass tumble and collide as it
        // falls; the eyes shrink to nothing.
        body.gravityScale = 6;
        body.mass = 0.25f;
        body.constraints = RigidbodyConstraints2D.None;
        hitbox.isTrigger = false;
        for (int i = 0; i < eyes.Length; i++)
        {
            eyes[i].scon.SetScaleFully(0, 0);
        }
        sfx.DeathBossDeath();
        Time.timeScale = 0.001f;
    }

    private void Particles()
    {
        Vector2 pos = transform.position;
        DPrtcls.Spawn(DPrtcls.Type.deathskull, pos + Random.insideUnitCircle * 3f, head.scon);

        for (int i = 0; i < eyes.Length; i++)
        {
            Vector2 ppos = eyes[i].transform.position;
            DPrtcls.Spawn(DPrtcls.Type.deathskull, ppos + Random.insideUnitCircle * 3f, eyes[i].scon);
            for (int ii = 0; ii < 1; ii++)
            {
                DPrtcls.Spawn(DPrtcls.Type.blood, ppos, eyes[i].scon, Random.insideUnitCircle);
                DPrtcls.Spawn(DPrtcls.Type.bigblood, ppos, eyes[i].scon, Random.insideUnitCircle);
                DPrtcls.Spawn(DPrtcls.Type.sweat, ppos, eyes[i].scon, Random.insideUnitCircle);

                DPrtcls.Spawn(DPrtcls.Type.flare, ppos, eyes[i].scon, Vector2.down * 2);
                DPrtcls.Spawn(DPrtcls.Type.smallexplosion, ppos + Random.insideUnitCircle * 0.5f, eyes[i].scon);
            }
        }
    }

    public void Die(Vector2 pos)
    {
        // The camera offset and the body's rotation are cleared, rotation is frozen, and the
        // hitbox becomes a trigger, so the body hovers without colliding until StartFalling.
        FindObjectOfType<CameraBrain>().cameraOffset = Vector2.zero;
        body.gravityScale = 0;
        body.constraints = RigidbodyConstraints2D.FreezeRotation;
        body.transform.rotation = Quaternion.Euler(0, 0, 0);
        hitbox.isTrigger = true;
        falltimer = 0;
        dead = true;
        body.position = pos;
        for (int i = 0; i < eyes.Length; i++)
        {
            eyes[i].scon.SetScaleTarget(1.15f, 1.15f, -1);
        }
        // The resting point starts at the player and is pushed to at least 3 units from the roof,
        // ground, right wall and left wall, in that order, so a later check can undo an earlier
        // one. For example, a roof 1 unit above moves it to 3 below the roof.
        deathPos = GameControls.player.POSITION;
        float edgedist = 3f;
        RaycastHit2D rc = Physics2D.Raycast(deathPos, Vector2.up, 100, GameSettings.SETTINGS.roofmask);
        // A miss gives distance 0, so only rays that hit a collider are used.
        if (rc.collider != null && rc.distance < edgedist)
        {
            deathPos = rc.point + Vector2.down * edgedist;
        }
        rc = Physics2D.Raycast(deathPos, Vector2.down, 100, GameSettings.SETTINGS.groundmask);
        if (rc.collider != null && rc.distance < edgedist)
        {
            deathPos = rc.point + Vector2.up * edgedist;
        }
        rc = Physics2D.Raycast(deathPos, Vector2.right, 100, GameSettings.SETTINGS.wallmask);
        if (rc.collider != null && rc.distance < edgedist)
        {
            deathPos = rc.point + Vector2.left * edgedist;
        }
        rc = Physics2D.Raycast(deathPos, Vector2.left, 100, GameSettings.SETTINGS.wallmask);
        if (rc.collider != null && rc.distance < edgedist)
        {
            deathPos = rc.point + Vector2.right * edgedist;
        }
    }
}
