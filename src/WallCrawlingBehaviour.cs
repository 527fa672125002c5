/*
 * Keeps a physics enemy attached to surface objects and walks it along them. A coroutine looks for
 * the nearest SurfaceBrain every 0.1 seconds, searching within 10 units while no wall is held and
 * within 3 once one is. A newly found wall sets the normal, turns the sprite toward it and, on the
 * first wall only, snaps the body onto it. Update presses the body toward the wall and damps its
 * velocity every frame, while Walk, called by a driver such as WallPatrolBehaviour, adds movement
 * along Ahead and decides when to turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WallCrawlingBehaviour : MonoBehaviour
{

    public static List<SurfaceBrain> surfaces;

    bool onwallsurface;
    float turnedTimer;

    SCON scon;
    EnemyBrain enemy;
    PhysicsObject phys;


    SurfaceBrain currentwall;

    public Vector2 walkdir;

    public float walkspeed;

    public Vector2 currentwallnormal;

    public bool setRotations = true;
    public bool avoidOtherAgents = true;

    public float lookdir = 1f;

    public SurfaceBrain CURRENTWALL
    {
        get { return currentwall; }
    }

    /// <summary>
    /// Rotates v by 90 degrees counterclockwise and normalizes it; a zero input stays zero because
    /// d remains 0. For example, (0,2) gives (-1,0).
    /// </summary>
    Vector2 perp( Vector2 v )
    {
        float d = Mathf.Sqrt( v.x * v.x + v.y * v.y );
        if( d > 0f )
            d = 1f / d;

        return new Vector2( -v.y, v.x ) * d;
    }

    /// <summary>
    /// For a floor normal of (0,1), perp of (0,-1) is (1,0), so a lookdir of 1 walks right and -1
    /// walks left.
    /// </summary>
    Vector2 Ahead
    {
        get
        {
            return perp( currentwallnormal * -1f ) * lookdir;
        }
    }

    Vector2 Back
    {
        get
        {
            return perp( currentwallnormal ) * lookdir;
        }
    }

    Vector2 Up
    {
        get
        {
            return currentwallnormal;
        }
    }

    Vector2 Down
    {
        get
        {
            return currentwallnormal * -1;
        }
    }

    IEnumerator LookForWall()
    {
        yield return new WaitForEndOfFrame();

        int i = 0;

        while( true ){

            FindClosestWall( i );
            yield return new WaitForSeconds( 0.1f );
            i++;
        }
    }

    /// <summary>
    /// Requires a squared length above 0.1, so a unit normal counts and the default zero vector
    /// does not.
    /// </summary>
    public bool HASWALL
    {
        get { return currentwallnormal.sqrMagnitude > 0.1f; }
    }

    public void TurnAround()
    {
        lookdir *= -1f;
        scon.SetScaleFully( lookdir , 1f );
        // Turn checks pause for 0.2 seconds so the probes cannot flip the enemy straight back.
        turnedTimer = 0.2f;
    }

    void Awake()
    {
        scon = GetComponentInChildren<SCON>();
        phys = GetComponent<PhysicsObject>();
        enemy = GetComponent<EnemyBrain>();
        StartCoroutine( "LookForWall" );
    }

    void Update()
    {
        if( HASWALL )
            phys.VELOCITY = Vector2.Lerp( phys.VELOCITY , -currentwallnormal , 6f * Time.deltaTime );

        phys.VELOCITY = Vector2.Lerp( phys.VELOCITY , Vector2.zero , 6f * Time.deltaTime );

        if( turnedTimer >= 0f )
            turnedTimer -= Time.deltaTime;

    }

    void OnFindWall( SurfaceBrain sb )
    {
        currentwall = sb;
        currentwallnormal = sb.surfacenormal;



        if( setRotations )
        {
            scon.SetRotationTarget( Up, 0.2f );
        }

        // onwallsurface is set by TeleportToWall and not cleared in this class, so only the first
        // wall causes a snap.
        if( !onwallsurface )
            TeleportToWall();

    }

    void FindClosestWall( int i )
    {
        Vector2 p = transform.position;
        float closest = float.MaxValue;
        SurfaceBrain newwall = null;


        float furthest = 3f;
        if( !HASWALL )
            furthest = 10f;

        // Closeness is measured to each collider's transform position, not to its nearest point.
        // Colliders with no SurfaceBrain on themselves or a parent are skipped, as are those whose
        // SurfaceBrain object has a FakePlatformCollider.
        Collider2D[] cols = Physics2D.OverlapCircleAll( p, furthest, GameSettings.SETTINGS.surfacemask );

        foreach( Collider2D c in cols )
        {
            Vector2 pos = c.transform.position;
            float d = (pos - p).sqrMagnitude;
            if( d < closest )
            {
                SurfaceBrain sb = c.GetComponent<SurfaceBrain>();

                if( sb == null )
                    sb = c.GetComponentInParent<SurfaceBrain>();

                if( sb != null && sb.gameObject.GetComponent<FakePlatformCollider>() == null )
                {
                    closest = d;
                    newwall = sb;
                }
            }           
        }

        // Finding the current wall again does nothing, so the rotation target is only set when the
        // wall changes.
        if( newwall != null && newwall != currentwall )
            OnFindWall( newwall );
        

    }

    public void TeleportToWall()
    {
        if( HASWALL )
        {
            Vector2 pos = currentwall.transform.position;

            // The body is placed one radius out from the wall object's origin along its normal.
            transform.position = pos + currentwallnormal * phys.radius ;
            onwallsurface = true;
            print( "TELEPORTED TO WALL!" );
        }
    }

    /// <summary>
    /// Runs three probes that may each call TurnAround: a 0.5 ray ahead against surfaces, an
    /// optional 0.5 ray against enemies, and a 1.5 ray down from a point 0.5 ahead to detect an
    /// edge. Each hit flips lookdir, so two hits in one call leave the direction unchanged.
    /// </summary>
    void ShouldITurn()
    {
        RaycastHit2D rc;
        float R = 0.5f;
        Vector2 dir = Ahead;

        // Raises the probe origin along Up so it sits at least 0.5 above the surface: a radius of
        // 0.3 lifts it by 0.2, and a radius of 0.5 or more does not lift it at all.
        Vector2 p = phys.POSITION + Up * Mathf.Max( 0f , ( 0.5f - phys.radius ) );

        rc = Physics2D.Raycast( p + dir * 0.25f , dir , R, GameSettings.SETTINGS.surfacemask );
        if( rc )
        {
            TurnAround();
        }
        Debug.DrawRay( p + dir * 0.25f, dir * R, Color.green );

        if( avoidOtherAgents )
        {
            rc = Physics2D.Raycast( p , dir , R , GameSettings.SETTINGS.enemymask );
            if( rc )
            {
                TurnAround();
            }
        }

        {
            // Ahead here already reflects any turn made by the probes above.
            p += Ahead * R;
            dir = Down;
            rc = Physics2D.Raycast( p , dir , 1.5f , GameSettings.SETTINGS.surfacemask );
            if( !rc )
            {
                TurnAround();
            }
            Debug.DrawRay( p, dir * 1.5f, Color.yellow );
        }
    }

    public void Walk()
    {
        // Beyond a 4-unit on-screen margin the enemy neither moves nor turns, though Update still
        // presses it to the wall.
        if( !CAM.ONSCREEN( phys.POSITION, Vector2.one * 4f ) )
        {
            return;
        }
        // Half the inward normal is added to the unit tangent; for a floor normal of (0,1) and
        // lookdir 1 this gives (1,-0.5), which is then scaled by walkspeed.
        Vector2 dir = -currentwallnormal * 0.5f + Ahead;

        if( enemy != null )
            enemy.Move( dir * walkspeed );
        else
            phys.VELOCITY = dir * walkspeed;

        if( turnedTimer < 0f )
            ShouldITurn();
    }
}
