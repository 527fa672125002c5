/*
 * Controls one feather in the boss's pool. While idle it is invincible and harmless, and it drifts
 * to a spot behind the head that SetIdlePos updates each frame. DelayedStart or Activate turns it
 * into a hostile projectile that homes on the player, then speeds off and deactivates back into
 * the pool once it leaves the stage bounds or gets too fast. Once the boss is dead, every feather
 * turns friendly and drifts toward the player.
 */
using UnityEngine;

public class DeathFeather : MonoBehaviour {

    private SCON scon;
    private PhysicsObject phys;
    private float tresh = 10;

    private float sine, sinespeed;

    int levelheight, levelwidth;
    LevelChunks lc;
    int index = -1;

    public LifeShit life;
    EnemyBrain enemy;

    private Vector2 headpos;
    private Vector2 idlepos;
    private Vector2 offset;

    private bool BEHINDSTAGE { get { return phys.POSITION.x < idlepos.x - tresh*2.5f; } }
    private bool ABOVESTAGE { get { return phys.POSITION.y > idlepos.y + tresh; } }
    private bool UNDERSTAGE { get { return phys.POSITION.y < idlepos.y - tresh; } }
    /// <summary>
    /// headpos is IdlePos, so feathers idling to its right count as behind the head and can be
    /// launched.
    /// </summary>
    private bool BEHINDHEAD { get { return phys.POSITION.x > headpos.x; } }

    private RanDir randir;
    private DeathBossHealth bosshealth;
    private float followplayerspeed;
    private bool activated;
    private Vector2 DIR {
        get
        {
            // After the boss dies, the player-seeking weight grows each second, so the drift
            // toward the player gets stronger over time.
            if(!bosshealth.ALIVE)
            {
                Vector2 playerdir = GameControls.player.POSITION - phys.POSITION;
                return randir.DIR * 5f + playerdir * followplayerspeed;
            }

            if(BEHINDHEAD)
            {
                return Vector2.zero;
            }
                
            Vector2 dir = Vector2.zero;
            if (ABOVESTAGE || UNDERSTAGE)
            {
                dir.y = 0;
            } else {
                if (phys.POSITION.y < levelwidth / 2)
                    dir.y = -1f;
                else
                    dir.y = 1f;
            }

            if(Mathf.Abs(dir.y) < 0.1f)
            {
                dir.x = 1f;
            }

            //run around on stage
            return dir;
        }
    }

    void Start () {
        bosshealth = FindObjectOfType<DeathBossHealth>();
        randir = gameObject.AddComponent<RanDir>();
        randir.circular = true;
        enemy = GetComponent<EnemyBrain>();
        life = GetComponent<LifeShit>();
        phys = GetComponent<PhysicsObject>();
        scon = GetComponentInChildren<SCON>();
        scon.AddAnimation("idle", 48, 6, true);
        phys.SetIsTrigger(true);
        sine = Random.Range(-9999f, -10359f);
        sinespeed = Random.Range(1f, 5f);
        lc = FindObjectOfType<LevelChunks>();

        // Feathers begin inactive, invincible and harmless until launched.
        Deactivate();
        offset = new Vector2(Random.Range(-4f, 0f), Random.Range(0f, 1f));

        GetComponent<DieOffscreen>().enabled = false;

        // Spawn at Zero
        scon.SetScale(0, 0);
        // Grows from zero to a random size of 0.75–1.
        float rand = Random.Range(0.75f, 1f);
        scon.SetScaleTarget(rand, rand);
    }

    private float speed;
    private Cooldown startCD;

    private void Update () {

        // After the boss dies this branch replaces all normal behaviour every frame. Each feather
        // keeps being deactivated and is steered by DIR.
        if(!bosshealth.ALIVE)
        {
            followplayerspeed += Time.deltaTime;
            Deactivate();
            phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, DIR * 6f * (1+ index * 0.01f), 3f * Time.deltaTime);
            scon.SetRotationTarget(phys.VELOCITY, 0.2f);
            scon.flicker.myColor = FlickeringColor.GameColors.FRIEND;
            scon.flicker.backgroundblend = 0.5f;
            return;
        }

        // Activates only on the frame the start delay goes from running to done, not every frame
        // after.
        bool wasItCounting = startCD.DONE;
        startCD.Count();
        if(!wasItCounting && startCD.DONE) {
            Activate();
        }
        

        levelheight = lc.LevelHeight;
        levelwidth = lc.LevelWidth;

        // A fallback used before SetIdlePos has given a position: the level's right edge, at a
        // height set by the index. Index 13 gives 3/10 of the level height.
        if (idlepos.magnitude < 0.1f)
        {
            idlepos = new Vector2(lc.LevelWidth, (index%10/10f) * lc.LevelHeight); 
        }

        Vector2 dir = phys.VELOCITY.normalized;
        if (activated){
            // Speed grows 5 per second. It homes on the player below 10 (the first 2 s), then
            // keeps its heading. Above 20 (after 4 s) it deactivates.
            speed += Time.deltaTime*5f;

            scon.SetRotationTarget(phys.VELOCITY, 0.2f);

            if (speed < 10){
                Vector2 playerdir = (GameControls.player.POSITION - phys.POSITION).normalized;
                dir = playerdir;

            }
            phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, dir * speed, 6 * Time.deltaTime);
            
            if (BEHINDSTAGE || UNDERSTAGE || ABOVESTAGE || speed > 20f)
            {
                Deactivate();
            }
            scon.flicker.myColor = FlickeringColor.GameColors.ENEMY;

        }
        else {
            scon.flicker.myColor = FlickeringColor.GameColors.FRIEND;
            sine += Time.deltaTime;
            Vector2 destination = (idlepos + offset) - phys.POSITION;
            float magnitude = destination.magnitude;
            destination = destination.normalized * Mathf.Clamp01(magnitude);

            if (magnitude > 0.1f)
            {
                // Higher pool indices return a little faster: index 20 moves 1.2× as fast as index
                // 0.
                phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, destination * 6f * (1 + index * 0.01f), 3f * Time.deltaTime);
                scon.SetRotationTarget(phys.VELOCITY, 0.2f);
            }
            else
            {
                // Once parked within 0.1 of its spot, the feather rocks its rotation on a sine
                // wave at its own speed.
                scon.SetRotationTarget(Mathf.Sin(sine * sinespeed)*0.5f, 0.2f);
            }

            speed = 0;
        }

        // During cinematics the feather is parked on the boss.
        if(GameControls.CINEMATIC) {
            transform.position = bosshealth.transform.position;
        }
    }

    public void Setup(int index) {
        this.index = index;
        if(startCD == null)
            startCD = new Cooldown(0, false);
    }

    /// <summary>
    /// Delay is 0.7 s per launch slot: slots 0, 1, 2 start at 0, 0.7 and 1.4 s. Slot 0 starts at
    /// once: Reset(0) keeps the length, so a zero delay would never run out.
    /// </summary>
    public void DelayedStart(float start) {
        if (start > 0) startCD.Reset(start * 0.7f); else Activate();
    }
    
    public void Activate()
    {
        // Launches rightward at 3–7 units/s with a little random jitter, before homing begins.
        phys.VELOCITY = Vector2.right * Random.Range(3f, 7f) + Random.insideUnitCircle;
        activated = true;
        life.invincible = false;
        speed = 0;
        enemy.hurtPlayer = true;
        scon.SetScale(scon.Scale.x * 1.5f, scon.Scale.y * 1.5f);
        scon.flicker.myColor = FlickeringColor.GameColors.ENEMY;
        scon.flicker.UpdateColors();

        for (int i = 0; i < 2; i++)
        {
            DPrtcls.Spawn(DPrtcls.Type.blobsweat, (Vector2)transform.position, scon, Vector2.down + Random.insideUnitCircle * 0.2f + Vector2.right * 0.25f);
            DPrtcls.Spawn(DPrtcls.Type.blood, (Vector2)transform.position, scon, Vector2.down + Random.insideUnitCircle * 0.2f + Vector2.right * 0.25f);
        }
    }

    /// <summary>
    /// Revives the feather at full health and makes it invincible and harmless again, so it can
    /// rejoin the pool.
    /// </summary>
    public void Deactivate()
    {
        activated = false;
        life.invincible = true;
        life.DEAD = false;
        life.SetHealth(life.MAXHEALTH);
        phys.VELOCITY = Vector2.zero;
        enemy.hurtPlayer = false;
    }

    /// <summary>
    /// Launchable only when inactive, behind the head and with no pending start delay.
    /// </summary>
    public bool AVAILABLE { get { return !activated && BEHINDHEAD && startCD.DONE; } }

    public void SetIdlePos(Vector2 pos)
    {
        headpos = pos;
        float dif = -index * 0.01f;
        // Places feathers on an arc 5 units from a point 3 down and 2 left of the head. Index 0
        // sits at (+3, -3). Index 10 (dif -0.1) sits about 4.75 out, giving roughly (+2.7, -3.5).
        idlepos = pos + Vector2.down * 3 + Vector2.left * 2 + new Vector2( Mathf.Cos(dif), Mathf.Sin(dif)) * 5 * (1 +(dif * 0.5f));
    }

    private void OnDeath()
    {
        // A killed feather jumps straight back to its idle spot and resets, instead of leaving the
        // pool.
        transform.position = idlepos;
        Deactivate();
    }
}
