/*
 * Drives a WallCrawlingBehaviour through alternating walk and rest phases. While a wall is held,
 * timer counts down: a positive value means walking through crawl.Walk, a negative one means
 * resting, and once it passes the idle threshold ResetTimers starts a new walk. The start
 * direction is random, and after each turn crawl.walkspeed restarts at zero and eases back to its
 * starting value.
 */
using UnityEngine;

public class WallPatrolBehaviour : MonoBehaviour
{

    WallCrawlingBehaviour crawl;
    PhysicsObject phys;

    SCON scon;

    float timer;
    float curvar;

    float walkspeedtarget;
    float randomDelay;
    public float idletime = 1f;
    public float patroltime = 2f;
    public float variation = 0.25f;

    bool moving;
    int lookdir;

    public bool handleScaling = true;

    public bool IDLE
    {
        get { return !moving; }
    }

    /// <summary>
    /// Returns timer with its sign flipped while IDLE, so time spent resting reads as positive.
    /// </summary>
    public float TIMER
    {
        get
        {
            return timer * ( IDLE ? -1 : 1 );
        }
    }

    float SetVar()
    {
        curvar = Random.Range( -variation, variation );
        return curvar;
    }

    void Start()
    {
        timer = 0f;
        crawl = GetComponent<WallCrawlingBehaviour>();
        scon = GetComponentInChildren<SCON>();
        phys = GetComponent<PhysicsObject>();

        if( Random.Range( 0, 100 ) > 50 )
            crawl.TurnAround();

        lookdir = Mathf.RoundToInt( crawl.lookdir );

        walkspeedtarget = crawl.walkspeed;
        ResetTimers();
    }

    void Update()
    {


        if( crawl.HASWALL )
        {
            timer -= Time.deltaTime;

            if( timer > 0f )
            {
                crawl.Walk();

                // Squashes the sprite to 1.25 by 0.8 on the frame walking begins.
                if( handleScaling && !moving )
                    scon.SetScale( 1.25f * crawl.lookdir, 0.8f );

                moving = true;

                int newlookdir = Mathf.RoundToInt( crawl.lookdir );
                // A change in crawl.lookdir, as after TurnAround, sets the speed to zero so it
                // ramps up again.
                if( newlookdir != lookdir )
                    crawl.walkspeed = 0f;

                lookdir = newlookdir;

                crawl.walkspeed = Mathf.Lerp( crawl.walkspeed, walkspeedtarget, 3f * Time.deltaTime );
            }
            else
            {
                moving = false;
            }




            //in rest
            if( timer < -idletime + randomDelay + curvar )
            {
                // Rest ends once timer drops below -idletime plus randomDelay and curvar; with
                // idletime 1 and both extras at zero, that is one second after walking stops.
                ResetTimers();
            }
        }
    }

    void ResetTimers()
    {
        // The walk time is patroltime plus randomDelay plus a new variation within ±variation; for
        // example, 2 + 0.3 - 0.1 = 2.2 seconds.
        timer = patroltime + randomDelay + SetVar();
        randomDelay = Random.Range( -0.5f, 0.5f );

    }
}
