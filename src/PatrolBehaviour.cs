/*
 * Ground patrol for platformer enemies: walk in rundir for a random time, stand still for a while,
 * then walk again, turning at other enemies and ledges. Nothing happens until the enemy has been
 * on screen once, and patrol pauses while it is stunned. runtimer counts down from the walk time
 * and keeps counting into the negative range while the enemy stands.
 */
using UnityEngine;

public class PatrolBehaviour : MonoBehaviour {

    public bool ISPATROLING
    {
        get { return patroling; }
    }

    EnemyBrain enemy;
    PlatformerBrain plat;



    public int rundir = 1;

    float runtimer;
    bool patroling = true;

    float runcooldown = 1f;
    bool panic;

    float runspeed = 1f;
    float idletimemod = 0.5f;

	void Awake()
    {
        enemy = GetComponent<EnemyBrain>();
        plat = GetComponent<PlatformerBrain>();
        // Values 0 to 49 flip the direction, so each direction is equally likely.
        if( Random.Range( 0, 100 ) < 50 )
            rundir *= -1;
	}
	
	void Update () {
	
        if( patroling && enemy.beenOnScreen )
        {
            Vector2 gp = new Vector2( 1f, -1f );
            Vector2 wp = new Vector2( plat.circ.radius + 0.01f, 0f );
            int canwalk = 1;
            // Once runtimer is negative, canwalk becomes 0 and Move is called with zero speed
            // until the idle period ends.
            if( runtimer < 0f )
                canwalk *= 0;

            if( !enemy.life.STUNNED )
            {
                enemy.Move( new Vector2( rundir * canwalk * runspeed, 0f ) );

                runtimer -= Time.deltaTime;

                // Idle lasts runcooldown times idletimemod: with runcooldown 2 and the default
                // 0.5, the enemy stands for 1 second. While panic is set, patrol restarts every
                // frame and the enemy keeps walking.
                if( runtimer < -runcooldown * idletimemod || panic )
                    StartPatroling();

                // Probes run only while walking and grounded and start just outside the collider
                // (radius plus 0.01) on the walking side.
                if( runtimer > 0f && plat.grounded )
                {
                    RaycastHit2D rc;

                    Vector2 dist = new Vector2( wp.x * rundir, wp.y );
                    Vector2 grddist = new Vector2( rundir*gp.x, gp.y );

                    //check for enemy first
                    rc = Physics2D.Raycast( enemy.BODYCENTER + dist, new Vector2( rundir, 0f ), 0.4f, GameSettings.SETTINGS.enemymask );
                    // An enemy hit within 0.4 causes a turn only if it lies further along rundir
                    // than this enemy.
                    if( rc )
                    {
                        //check if enemy is behind us
                        if( ( rundir > 0 && rc.collider.transform.position.x > transform.position.x ) ||
                            ( rundir < 0 && rc.collider.transform.position.x < transform.position.x ) )
                            TurnAround();
                    }
                    else
                    //check for ground
                    {
                        // Probes diagonally forward and down for 0.85; finding no ground means a
                        // ledge, so the enemy turns.
                        rc = Physics2D.Raycast( enemy.POSITION + dist, grddist, 0.85f, GameSettings.SETTINGS.groundmask );
                        rc = Physics2D.Raycast( enemy.POSITION + dist, grddist, 0.85f, GameSettings.SETTINGS.groundmask );
                        if( !rc )
                            TurnAround();
                    }
                }
            }
           
        }
	}

    /// <summary>
    /// Putting runtimer just below zero ends the walk at once, so the enemy idles before walking
    /// the other way.
    /// </summary>
    public void TurnAround()
    {
        rundir *= -1;
        runtimer = -0.01f;
    }

    /// <summary>
    /// Update does nothing more until StartPatroling is called.
    /// </summary>
    public void Stop()
    {
        patroling = false;
    }

    public void StartPatroling()
    {
        // The walk time and the idle base both take the same random value between 1.5 and 3.
        runtimer = runcooldown = Random.Range( 1.5f, 3f );
        patroling = true;
    }

    public void Panic()
    {
        panic = true;
    }

    public void SetIdleTimeMod( float mod )
    {
        idletimemod = mod;
    }

    public void SetRunSpeed( float spd )
    {
        runspeed = spd;
    }
}
