/*
 * Drives the skull-shaped boss head: it tracks a smoothed camera position to define where the head
 * idles, runs an attack timer that hands the actual attack moves to DeathBossHeadAttacks, and
 * manages a pool of 25 feathers that are launched in small staggered groups. The movement and
 * rotation helpers are called each frame by DeathBossHeadAttacks. The hitbox's contact and hit
 * events feed CrushPlayer and Ouch, which read and lower DeathBossHealth and call Die once health
 * falls below zero. Eye animations switch through LoadAnim, which also squashes the eyes and plays
 * mood sounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathBossHead : MonoBehaviour {

    [SerializeField]
    private float waggleAmount = 0.1f;
    [SerializeField]
    private float waggleSpeed = 1f;
    [SerializeField]
    private float movespeed = 10f;

    [SerializeField]
    private AnimationBrain skull;
    [SerializeField]
    public AnimationBrain[] eyes;

    public BigBossHitbox HITBOX { get { return hitbox; } }
    private BigBossHitbox hitbox;

    private LevelChunks lc;
    private Rigidbody2D body;
    private RanDir randdir;
    private Cooldown attackCD;
    private DeathBossHeadAttacks attacks;
    private DeathBossHealth life;
    public SoundEffectsBank sfx;
    public GameObject featherPrefab;

    private List<DeathFeather> feathers;
    private Vector2 campos;

    /// <summary>
    /// Distance in world units from IdlePos that counts as leaving the play area: 10 below or
    /// above, 20 to the left, 10 to the right.
    /// </summary>
    private int tresh = 10;
    public bool BELOWGROUND { get { return body.position.y < IdlePos.y - tresh; } }
    public bool ABOVEROOF { get { return body.position.y > IdlePos.y + tresh; } }
    public bool OUTSIDELEFT { get { return body.position.x < IdlePos.x - tresh*2f; } }
    public bool OUTSIDERIGHT { get { return body.position.x > IdlePos.x + tresh*1; } }

    /// <summary>
    /// The smoothed camera position shifted 10 units right, passed through
    /// GameControls.ClosestInsidePosition with 0.5. It moves every frame because campos does.
    /// </summary>
    public Vector2 IdlePos { get {
            return GameControls.ClosestInsidePosition(campos + Vector2.right * 10f, 0.5f);
        } }
    public Vector2 Position { get { return (Vector2)transform.position; } }

    /// <summary>
    /// Reset to 0 by GhostMode.
    /// </summary>
    public int attackChain;

    private bool enteredScreen;
    public bool isGhost;
    public int difLevel = 1;

    // Use this for initialization
    private void Awake () {
        life = GetComponent<DeathBossHealth>();
        attacks = GetComponent<DeathBossHeadAttacks>();
        body = GetComponentInParent<Rigidbody2D>();
        randdir = gameObject.AddComponent<RanDir>();
        hitbox = GetComponentInChildren<BigBossHitbox>();
    }

	private void Start () {
        sfx = gameObject.AddComponent<SoundEffectsBank>();
        hitbox.OnPlayerContact += PlayerContact;
        hitbox.OnBulletHit += Ouch;
        hitbox.OnExplosionHit += Ouch;
        lc = FindObjectOfType<LevelChunks>();

        // Load animations
        skull.scon.AddAnimation("idle", 0, 6, true);
        // Each eye has its own crying frames, so Start assumes at least two eyes; Ouch indexes two
        // as well.
        eyes[0].scon.AddAnimation("crying", 36, 6, true);
        eyes[1].scon.AddAnimation("crying", 30, 6, true);
        for (int i = 0; i < eyes.Length; i ++)
        {
            eyes[i].scon.AddAnimation("happy", 6, 6, true);
            eyes[i].scon.AddAnimation("annoyed", 12, 6, true);
            eyes[i].scon.AddAnimation("angry", 18, 6, true);
            eyes[i].scon.AddAnimation("surprised", 24, 6, true);
            eyes[i].scon.AddAnimation("sneaky", 42, 6, true);
            eyes[i].scon.AddAnimation("idle", 0, 6, true);
            eyes[i].scon.SetColors(Color.red);
        }
        // It must exist before GhostMode at the end of Start, which resets it.
        attackCD = new Cooldown( 5, false );

        // Setup feather attack
        feathers = new List<DeathFeather>();
        // The feathers start 10 units right of the head. Setup gives each its pool index, which
        // later spreads out their idle spots and speeds.
        for(int i = 0; i < 25; i ++)
        {
            DeathFeather feather = ((GameObject)Instantiate(featherPrefab, (Vector3)(body.position + Vector2.right * 10), Quaternion.identity)).GetComponent<DeathFeather>();
            feather.Setup(i);
            feathers.Add(feather);
        }

        GhostMode();
        skull.scon.SetScaleFully(-1f,1f);
    }
	
	/// <summary>
	/// During a cinematic nothing here runs, so feather idle spots, the attack timer and campos all
	/// freeze.
	/// </summary>
	private void Update () {
        if (GameControls.CINEMATIC) return;
        
        // Command remaning feathers to stay on stage
        for (int i = 0; i < feathers.Count; i ++)
            if(feathers[i] != null)
                feathers[i].SetIdlePos(IdlePos);

        // If the player is on stage, tick the clock
        if (!GameControls.player.WRECKED && !CutsceneManager.CUTSCENE)
            attackCD.Count();

        // When attack, reset clock and attack
        if( attackCD.DONE )
        {
            attacks.Attack();

            // Between attacks the wait is 10–15 s, shortened as health drops. Example: 12 s at
            // full health (factor 1) stays 12 s. At half health the factor is 0.875, giving 10.5
            // s. At 0 health it is 0.75, giving 9 s.
            float time = Random.Range(10f, 15f);
            time *= 0.75f + (float)life.HEALTH / life.MAXHEALTH * 0.25f;
            attackCD.Reset(time);

            // Each timed attack also fires up to three feathers.
            LaunchFeather(3);
        }

        Vector2 targetcampos = (Vector2)Camera.main.transform.position;
        // Eases toward the camera at a rate of 3 per second rather than snapping, so IdlePos
        // trails camera moves.
        campos = Vector2.Lerp(campos, targetcampos, 3f * Time.deltaTime);

        // The entry sound plays once, the first time the head is on screen.
        if (!enteredScreen && CAM.ONSCREEN((Vector2)transform.position))
        {
            sfx.DeathBossEnterScreen();
            enteredScreen = true;
        }
	}

    /// <summary>
    /// Called for both bullet and explosion hits. Only bullets add knockback, at a quarter of the
    /// bullet's velocity.
    /// </summary>
    public void Ouch(GameObject g)
    {
        Bullet b = g.GetComponent<Bullet>();
        if (b != null)
            body.velocity += b.velocity * 0.25f;

        life.GetHurt();
        // ALIVE stays true down to 0 health, so Die runs on the hit that takes health to -1.
        if (life.ALIVE)
        {           
            Vector2 playerpos = GameControls.player.POSITION;
            for (int i = 0; i < 2; i ++)
            {
                Vector2 eyepos = (Vector2)eyes[i].transform.position;
                DPrtcls.Spawn( 3, DPrtcls.Type.blood, eyepos, eyes[0].scon, (playerpos - eyepos).normalized);
                DPrtcls.Spawn(3, DPrtcls.Type.bigexplosion, eyepos, eyes[0].scon);
                DPrtcls.Spawn( 3, DPrtcls.Type.flare, eyepos, eyes[0].scon, Vector2.down * 2f);
            }

            // MAXHEALTH / 2 is integer division. With 15 max health this is 7, so every hit that
            // leaves 6 or less also fires feathers.
            if(life.HEALTH < life.MAXHEALTH / 2)
            {
                LaunchFeather(3);
            }

            float healthpercentage = (float)life.HEALTH / (float)life.MAXHEALTH;
            // Pitch rises with remaining health: 2 at full health, 1.5 at half, 1 at zero.
            sfx.DeathBossHurt(1f + healthpercentage);
        } else {
            Die();
        }
    }

    /// <summary>
    /// Scans the pool in list order and takes feathers that are idle behind the head and whose
    /// start delay has run out. The running count is passed as the launch slot, so slots 0, 1 and 2
    /// are staggered.
    /// </summary>
    private void LaunchFeather(int amount)
    {
        int launched = 0;
        for (int i = 0; i < feathers.Count; i++)
            if (feathers[i] != null && feathers[i].AVAILABLE)
            {
                feathers[i].DelayedStart(launched);
                launched++;
                if (launched >= amount)
                    return;
            }
        sfx.DeathBossFeather();
    }

    public void Waggle()
    {
        randdir.SetSpeed(waggleSpeed);
        // Tilts "up" by a small random offset. RanDir's direction is scaled by waggleAmount (0.1),
        // so the head sways a few degrees.
        Vector2 rotdir = (Vector2.up + randdir.DIR * waggleAmount).normalized;

        RotateTo(rotdir);
    }
    public void RotateTo(Vector2 rotdir)
    {
        // Converts the direction into a z rotation where straight up is 0. (0.1, 1) gives about
        // 5.7 degrees and (-0.1, 1) about -5.7. LerpAngle then eases there at a rate of 12 per
        // second, handling the wrap past 360.
        float angle = 90 - Mathf.Atan2(rotdir.y, rotdir.x) * Mathf.Rad2Deg;
        float angle2 = Mathf.LerpAngle(transform.rotation.eulerAngles.z, angle, 12f * Time.deltaTime);
        transform.rotation = Quaternion.Euler(0, 0, angle2);
    }

    /// <summary>
    /// Hurts the player only if they are not already wrecked. The player is knocked back at half
    /// the head's speed in the opposite direction, and the head stops and drops into ghost mode.
    /// The return value says whether the hit landed.
    /// </summary>
    public bool CrushPlayer ()
    {
        Player p = GameControls.player;
        if (!p.WRECKED) {
            p.Hurt(body.velocity);
            p.plat.VELOCITY = body.velocity * -0.5f;
            GhostMode();
            body.velocity = Vector2.zero;
            return true;
        }
        return false;
    }

    public void MoveTo(Vector2 target, float z = 12f) {
        // A target at the world origin is ignored by this check.
        if (target.magnitude > 0.001f)
        {
            Vector2 dif = target - body.position;
            float distance = dif.magnitude;

            // Full speed beyond 1 unit away, then proportional inside it. At 0.5 units the
            // velocity aims for 0.5 × 10 = 5.
            Move(dif.normalized * Mathf.Clamp01(distance), z);
        }
    }

    public void Move(Vector2 dir, float z = 12f) {
        // Velocity eases toward dir × movespeed at rate z per second, not instantly. A lower z,
        // such as the 3 used when idling, gives a softer approach.
        body.velocity = Vector2.Lerp(body.velocity, dir * movespeed, z * Time.deltaTime);
    }

    private void PlayerContact(GameObject s)
    {
        CrushPlayer();
    }

    /// <summary>
    /// Only turning ghost mode on has any effect here. It makes the hitbox a trigger, clears the
    /// attack chain and resets the attack timer.
    /// </summary>
    public void GhostMode(bool on = true) {
        if(on)
        {
            isGhost = on;
            hitbox.SetIsTrigger(on);
            attackChain = 0;
            attackCD.Reset(-1f);
        }
    }

    public void LoadAnim(string name)
    {
        // Reads the current animation before switching, so the sound plays only when leaving
        // "surprised".
        if (eyes[0].scon.ANIMNAME == "surprised")
            sfx.DeathBossStopBeingSad();

        if (name == "happy")
        { 
            // The laugh plays once per entry into "happy". Any other animation clears the flag.
            if(!happy)
            {
                sfx.DeathBossLaugh();
                happy = true;
            }
        }
        else
        {
            happy = false;
        }

        for (int i = 0; i < eyes.Length; i++)
        {
            // An eye asked to replay its current animation is squashed flat (height 0.2), and a
            // changing eye only slightly (0.8). Both are widened 1.2× and then eased back to
            // height 1.
            if (eyes[i].scon.ANIMNAME == name)
            {
                eyes[i].scon.SetScale(1.2f * eyes[i].scon.scale.x, 0.2f);
            }
            else
            {
                eyes[i].scon.SetScale(1.2f * eyes[i].scon.scale.x, 0.8f);
            }

            eyes[i].scon.SetScaleTarget(eyes[i].scon.scale.x, 1f, 0.25f);
            eyes[i].scon.LoadAnimation(name);
        }
    }

    private bool happy;
    private DeathBossCarcass carcass;
    private void Die()
    {
        sfx.BossDefeated();
        // DieWithPlayer objects are killed with random delays of 0–2 s so they do not all vanish
        // at once.
        DieWithPlayer[] dies = FindObjectsOfType<DieWithPlayer>();
        for (int i = 0; i < dies.Length; i ++)
        {
            dies[i].Die(Random.Range(0f, 2f));
        }

        carcass = FindObjectOfType<DeathBossCarcass>();
        carcass.Die(body.position);

        StateSaver.AddKill(gameObject, 50);
        // The destroyed object is the one holding the parent Rigidbody2D, which takes the whole
        // boss with it.
        Destroy(body.gameObject);
    }
}
