/*
 * Runs the boss head's attack state machine: idle, then one of three wind-up states, then an
 * attack, then back to idle. Attack, called by DeathBossHead's timer, picks Splat, Crush or Sweep,
 * and each of these starts only from idle. During the wind-up the head flies to a point 7 units
 * from the player on one side. After a short hold it charges in the opposite direction until it
 * passes the head's bounds. Update handles tilt and animations, while FixedUpdate advances the
 * states and the shared cooldown `cd`.
 */
using UnityEngine;

public class DeathBossHeadAttacks : MonoBehaviour {

    public enum BossState { idle, crushing, beforeCrush, sweeping, beforeSweep, splatting, beforeSplat};

    private Player p;
    private DeathBossHead head;
    private DeathBossAnimations anims;
    private Rigidbody2D body;

    // Face states
    private Vector2 targetPos;
    private BossState state;
    public bool IDLE {
        get { return state == BossState.idle;}
    }

    /// <summary>
    /// One timer serves every state: 1 s of minimum wind-up, then a 0.5 s hold before charging.
    /// </summary>
    private Cooldown cd;
    /// <summary>
    /// Set on the first arrival near IdlePos, so the laugh happens once per instance.
    /// </summary>
    private bool firstscream;

    private float prepTime = 1f;

    // Use this for initialization
    void Start () {
        p = GameControls.player;
        anims = GetComponent<DeathBossAnimations>();
        head = GetComponent<DeathBossHead>();
        body = GetComponentInParent<Rigidbody2D>();

        cd = new Cooldown(666, false);
        cd.Stop();

        Idle();
    }
	
	// Update is called once per frame
	void Update () {

        // While the player is wrecked, the boss keeps animating even in a cinematic.
        if (GameControls.CINEMATIC && !GameControls.player.WRECKED) return;

        if (GameControls.player.life.DEAD) return;
        if (CutsceneManager.CUTSCENE) return;
        if (SceneTransition.GAMEHIDING) return;

        // Crush and sweep hold a fixed lean of about 5.7 degrees; every other state sways.
        if (state == BossState.crushing){
            head.RotateTo(new Vector2(-0.1f, 1f));
        } else if (state == BossState.sweeping){
            head.RotateTo(new Vector2(0.1f, 1f));
        } else {
            head.Waggle();
        }
        anims.UpdateStatus(state);
    }

    private void FixedUpdate()
    {
        if (GameControls.CINEMATIC && !GameControls.player.WRECKED) return;
        if (CutsceneManager.CUTSCENE) return;
        if (SceneTransition.GAMEHIDING) return;

        // Cancel attacks
        if (GameControls.player.life.DEAD && state != BossState.idle) {
            Idle();
        }

        UpdateStates();
    }

    void UpdateStates() {
        switch(state) {
            case(BossState.idle):
                // Returns to the idle spot gently, at a rate of 3 rather than the default 12.
                head.MoveTo(head.IdlePos, 3f); 

                if(!firstscream)
                {
                    Vector2 dif = head.IdlePos - head.Position;
                    if (dif.magnitude < 2)
                    {
                        firstscream = true;
                        head.LoadAnim("happy");
                    }
                }
                break;
            case(BossState.beforeCrush): 
                head.MoveTo(CrushPos);
                // Both conditions must hold, so the head lines up for at least prepTime even if it
                // arrives early.
                if(CloseEnough(CrushPos)) {
                    state = BossState.crushing;
                    cd.Reset(prepTime/2);
                    head.sfx.DeathBossSwoopDown();
                    print("crush");
                }
                break;
            case(BossState.crushing):
                if(cd.DONE) {
                    // Charges down at 3 × movespeed = 30 units/s until more than 10 units below
                    // IdlePos.
                    if(head.BELOWGROUND) {
                        Idle();
                    } else {                       
                        CAM.PUSH(Vector2.down * 3);
                        CAM.SHAKE(0.75f);
                        // Move only eases velocity toward this each step, so the charge builds up
                        // over a few steps.
                        head.Move(Vector2.down * 3);
                    }
                } else {
                    head.Move(Vector2.zero);
                }
                break;
            case(BossState.beforeSweep):
                head.MoveTo(SweepPos);
                if(CloseEnough(SweepPos)) {
                    state = BossState.sweeping;
                    cd.Reset(prepTime/2);
                    head.sfx.DeathBossSwoopLeft();
                    print("Sweeep");
                }
                break;
            case(BossState.sweeping):
                if(cd.DONE) {
                    if(head.OUTSIDELEFT) {
                        // Idle zeroes velocity, so the upward kick must be set after it, or it
                        // would be wiped.
                        Idle();
                        body.velocity = Vector2.up * 10f;
                    } else {
                        CAM.PUSH(Vector2.left * 3);
                        CAM.SHAKE(0.75f);
                        head.Move(Vector2.left * 3);
                    }
                } else {
                    head.Move(Vector2.zero);
                }
                break;
            case(BossState.beforeSplat):
                head.MoveTo(SplatPos);
                if(CloseEnough(SplatPos)) {
                    state = BossState.splatting;
                    cd.Reset(prepTime/2);
                    head.sfx.DeathBossSwoopUp();
                    print("Splat");
                }
                break;
            case(BossState.splatting):
                if(cd.DONE) {
                    if(head.ABOVEROOF) {
                        Idle();
                    } else {
                        // The upward charge uses 2 × movespeed = 20 units/s, slower than the crush
                        // and the sweep.
                        head.Move(Vector2.up * 2);
                        CAM.PUSH(Vector2.up * 3);
                        CAM.SHAKE(0.75f);
                    }
                } else {
                    head.Move(Vector2.zero);
                }
                break;
        }
        // Counted once per physics step after the state logic, so a Reset in this step begins
        // counting in the same step.
        cd.Count();
    }

    private bool CloseEnough(Vector2 pos)
    {
        float dist = (pos - body.position).magnitude;
        // Also requires the cooldown to be done, which enforces the wind-up time.
        return cd.DONE && dist < 1;
    }

    private void Idle() {
        body.velocity = Vector2.zero;
        state = BossState.idle;
        // Undoes the 1000 mass set at each wind-up, which makes the head hard for other bodies to
        // push during an attack.
        body.mass = 1f;
        head.LoadAnim("idle");
    }

    /// <summary>
    /// Attack anchors follow the player's live position: 7 above for the crush, 7 below for the
    /// splat, 7 right for the sweep.
    /// </summary>
    private Vector2 CrushPos { get { return p.POSITION + Vector2.up*7; } }
    private Vector2 SplatPos { get { return p.POSITION + Vector2.down * 7; } }
    private Vector2 SweepPos { get { return p.POSITION + Vector2.right * 7; } }

    public void Crush() {
        if (state == BossState.idle) {
            state = BossState.beforeCrush;
            cd.Reset(prepTime);
            body.mass = 1000;
            head.LoadAnim("angry");
            head.sfx.DeathBossBeforeSweepDown();
        }
    }

    public void Sweep() {
        if(state == BossState.idle) {
            state = BossState.beforeSweep;
            cd.Reset(prepTime);
            body.mass = 1000;
            head.LoadAnim("sneaky");
            head.sfx.DeathBossBeforeSweepLeft();
        }
    }
    public void Splat() {
        if (state == BossState.idle) {
            state = BossState.beforeSplat;
            cd.Reset(prepTime);
            body.mass = 1000;
            head.LoadAnim("annoyed");
            head.sfx.DeathBossBeforeSweepUp();
        }
    }

    public void Attack() {
        // Integer Random.Range excludes its maximum, so 0, 1 and 2 are equally likely and exactly
        // one attack is tried.
        int rand = Random.Range(0, 3);
        if (rand == 0) Splat();
        if (rand == 1) Crush();
        if (rand == 2) Sweep();
    }
}
