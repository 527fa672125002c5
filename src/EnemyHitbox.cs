/*
 * A trigger circle that lets part of an enemy bop or be bopped by the player for its EnemyBrain.
 * Start binds it to the given enemy or the nearest parent one and records its local start
 * position. Update then re-places it to follow the sprite's offset and rotation, and FixedUpdate
 * runs the enemy's player collision at the hitbox position.
 */
using UnityEngine;

public class EnemyHitbox : MonoBehaviour
{

    public bool isActive;
    public bool collideWithPlayer = true;
    public bool autoPosition = true;
    public LifeShit life;
    public CircleCollider2D circ;
    public bool boppable;
    public bool invincible;

    public EnemyBrain enemy;

    Vector2 startpos;
    Vector2 offset;

    float angle = 0f;
    float dist = 0f;

    Vector2 POSITION
    {
        get { return transform.position; }
    }

    void Start()
    {
        if( enemy == null )
            Setup( GetComponentInParent<EnemyBrain>() );
        else
            Setup( enemy );

        circ = GetComponent<CircleCollider2D>();
        circ.isTrigger = true;
        startpos = transform.localPosition;
        gameObject.name = "Hitbox";
    }

    public void Setup( EnemyBrain e )
    {
        enemy = e;

        if( enemy != null )
            life = enemy.life;
    }

    void Update()
    {
        if( isActive && autoPosition )
            SetPosition();
    }

    void FixedUpdate()
    {
        if( enemy == null )
            return;

        if( collideWithPlayer && isActive )
        {
            if( !GameControls.player.WRECKED )
            {
                if( GameControls.OnPlayer( POSITION , circ.radius) )
                {
                    // isboppable is switched to this hitbox's value only for the length of the
                    // call, so one enemy can have both boppable and non-boppable parts.
                    bool prevboppable = enemy.isboppable;
                    enemy.isboppable = boppable;
                    enemy.HandlePlayerCollision( POSITION );
                    enemy.isboppable = prevboppable;
                }
            }
        }
    }

    /// <summary>
    /// Adds the start offset to the sprite's own offset and turns the result into an angle and a
    /// length. It then rotates the offset by the sprite's ROTATION direction so the hitbox turns
    /// with the sprite.
    /// </summary>
    void SetPosition()
    {
        offset = startpos + enemy.scon.SpritePosition(0);


        angle = Mathf.Atan2( -offset.y, -offset.x );
        dist = offset.magnitude;

        Vector2 defaultdir = enemy.scon.ROTATION.normalized;
        float startangle = Mathf.Atan2( defaultdir.x , -defaultdir.y ) + angle;
        transform.localPosition = new Vector2(
            Mathf.Cos( startangle ),
            Mathf.Sin( startangle ) )
            * dist;
    }

    /// <summary>
    /// Returns false without dealing damage when the hitbox is invincible or is not bound to an
    /// enemy and its life.
    /// </summary>
    public bool Hurt( Vector2 vel, Vector2 pos )
    {
        if( invincible || life == null || enemy == null )
            return false;
     
        return life.Hurt( vel, offset );
    }

    /// <summary>
    /// Only changes the base used by the automatic placement; SetPosition(Vector2) places the
    /// hitbox directly, but that is overwritten next frame while isActive and autoPosition are on.
    /// </summary>
    public void SetOffset( Vector2 offset )
    {
        startpos = offset;
    }

    public void SetPosition( Vector2 offset )
    {
        transform.localPosition = ( Vector3 ) offset;
    }

}
