/*
 * Spawns enemy bullets and tests line of sight for the host object. Position uses a PhysicsObject
 * first, then a PlatformerBrain, then the transform; both components are cached in Start, so calls
 * before Start use the transform. Shoot creates the bullet prefab, adds EnemyBullet and sets the
 * bullet up at the host position plus an offset.
 */
using UnityEngine;

public class ShootingBehaviour : MonoBehaviour
{
    PhysicsObject phys;
    PlatformerBrain plat;
    public GameObject pre_bullet;

    public Vector2 Position()
    {
        if( phys != null )
            return phys.POSITION;
        else if( plat != null )
            return plat.POSITION;

        return transform.position;
    }

    public Vector2 ToPlayer( bool normalized = true )
    {
        if( normalized )
        return ( GameControls.player.POSITION - this.Position() ).normalized;

        return GameControls.player.POSITION - this.Position();
    }

	// Use this for initialization
	void Start () {
        phys = GetComponent<PhysicsObject>();
        plat = GetComponent<PlatformerBrain>();
	}
	
	public void ShootPlayer()
    {
        Shoot( ToPlayer() );
    }

    public void Shoot( Vector2 dir )
    {
        Shoot( dir, Vector2.zero );
    }

    public void Shoot( Vector2 dir , Vector2 positionOffset )
    {
        // Directions shorter than 0.1 (squared 0.01) are ignored, such as when the player stands
        // exactly on this point and ToPlayer normalizes to zero.
        if( dir.sqrMagnitude < 0.01f )
            return;

        GameObject gO = Instantiate( pre_bullet );
        Bullet b = gO.GetComponent<Bullet>();
        b.gameObject.AddComponent<EnemyBullet>();
        b.Setup( Position() + positionOffset , dir, -1f, 15f );
        
    }

    public bool CanSeeObject( Vector2 pos , float distance = 9999f )
    {
        return CanSeeObject( pos, Vector2.zero, distance );
    }

    /// <summary>
    /// Fails when the start point is off screen, when the target falls outside minDot of the offset
    /// direction, when it is beyond distance, or when a surface blocks the ray. A zero offset
    /// normalizes to zero, giving a dot product of 0, so with the default minDot of 0 the direction
    /// test passes.
    /// </summary>
    public bool CanSeeObject( Vector2 pos , Vector2 offset, float distance = 9999f , float minDot = 0 )
    {
        Vector2 startpos = this.Position() + offset;

        if(!CAM.ONSCREEN(startpos, Vector2.one * 2f))
            return false;

        Vector2 distv = (pos - startpos);
        if( Vector2.Dot( distv.normalized, offset.normalized ) < minDot )
            return false;

        GameControls.DrawCross( startpos, Color.cyan, 0.05f, 0.1f );

        float d = distv.magnitude;
        if( d > distance )
        {
            Debug.DrawLine( startpos, pos, Color.red );
            return false;
        }

        RaycastHit2D rc = Physics2D.Raycast( startpos, distv, d, GameSettings.SETTINGS.surfacemask );
        if( rc )
        {
            Debug.DrawLine( startpos, rc.point, Color.red );
            return false; 
        }
            
        
        Debug.DrawLine( startpos, pos, Color.green );
        return true;
    }
}
