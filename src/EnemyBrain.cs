/*
 * Shared enemy controller that routes position and velocity to whichever movement component is
 * present, tracks whether the enemy is on screen, and resolves contact with the player. Awake
 * caches the sibling components and adds a DieOffscreen component. Start, for real enemies only,
 * subscribes to the death and hurt events and starts a coroutine that polls visibility every 0.1
 * seconds. The onscreen flag set by that coroutine gates animation, contact checks in FixedUpdate
 * and the death particles. Movement behaviours call Move each frame to set moving, and
 * HandleAnimations clears it afterwards, so an enemy that stops calling Move falls back to idle.
 */
using UnityEngine;
using System.Collections;

public class EnemyBrain : MonoBehaviour
{

    /// <summary>
    /// Only none changes behaviour in the shown code: it makes DeathSkull skip all its work, while
    /// the other values are handled alike.
    /// </summary>
    public enum SkullType
    {
        normal,
        big,
        robot,
        none
    }

    private PlatformerBrain plat;
    private PhysicsObject phys;

    public LifeShit life;
    public SoundEffectsBank sfx;
    public SCON scon;
    public Vector2 hitboxOffset;
    public Vector2 centerOffset;

    public bool onscreen;
    public bool beenOnScreen;

    public bool moving;
    public SkullType skulltype = SkullType.normal;
    bool wasmoving;

    public bool realEnemy = true;
    public bool countsOnScreen = true;
    public bool handleanimations = true;
    public bool isboppable = true;
    public bool handlescaling = true;
    public bool hurtPlayer = true;
    public int lookdir = 1;
    public int coinworth = 1;
    Vector2 scalestretching = Vector2.one;

    /// <summary>
    /// The platformer component takes priority over the plain physics object; the setter does
    /// nothing when neither is attached.
    /// </summary>
    public Vector2 VELOCITY
    {
        get
        {
            if( plat != null )
                return plat.VELOCITY;
           
            return phys.VELOCITY;
        }

        set
        {
            if( plat != null )
                plat.VELOCITY = value;
            else if( phys != null )
                phys.VELOCITY = value;
        }
    }

    /// <summary>
    /// Uses the same lookup order as POSITION with centerOffset added, and falls back to the
    /// transform when there is no physics component.
    /// </summary>
    public Vector2 BODYCENTER
    {
        get
        {
            if( plat != null )
                return plat.POSITION + centerOffset;
            
            if( phys == null )
                return new Vector2( transform.position.x, transform.position.y ) + centerOffset;

            return phys.POSITION + centerOffset;
            
        }
    }

    public Vector2 POSITION
    {
        get
        {
            if( plat != null )
                return plat.POSITION;
            else if( phys == null )
                return transform.position;
            else
                return phys.POSITION;
        }

        set
        {
            if( plat != null )
                plat.POSITION = value;
            else
                phys.POSITION = value;
        }
    }
	
	/// <summary>
	/// An existing SoundEffectsBank is reused, otherwise one is added, so sfx is set after Awake;
	/// the added DieOffscreen has getHurt turned off.
	/// </summary>
	void Awake () {
        life = GetComponent<LifeShit>();
        plat = GetComponent<PlatformerBrain>();
        phys = GetComponent<PhysicsObject>();

        if( GetComponent<SoundEffectsBank>() == null )
            sfx = gameObject.AddComponent<SoundEffectsBank>();
        else
            sfx = GetComponent<SoundEffectsBank>();

        scon = GetComponentInChildren<SCON>();

        DieOffscreen doff = gameObject.AddComponent<DieOffscreen>();
        doff.getHurt = false;
	}

    void Start()
    {
        if( realEnemy )
        {
            // A random sorting order from -300 to -599 gives overlapping enemies different draw
            // orders.
            scon.SetSortingLayers( -Random.Range( 300, 600 ), 1 );
            if( coinworth <= 0 )
                scon.flicker.nocoinworth = true;

            // These subscriptions exist only for real enemies, so other enemies record no kill,
            // spawn no death effects and do not reset the combo timer.
            life.OnDeath += DeathSkull;
            life.OnHurt += ResetComboTimer;
            StartCoroutine( "CheckIfOnScreen" );

            StateSaver.AddEnemy();
        }
    }

    void Update()
    {
        if( handleanimations && onscreen )
            HandleAnimations();

        // Reported every frame whether visible or not, so GameControls always has the current
        // status.
        if( countsOnScreen )
            GameControls.UpdateEnemyStatus( onscreen );
    }

    void FixedUpdate()
    {
        // Body contact is checked only while the enemy is visible and alive and the player is not
        // WRECKED; EnemyHitbox calls the same HandlePlayerCollision with its own position.
        if( onscreen && hurtPlayer && !life.DEAD && !GameControls.player.WRECKED )
        {
            if( OnPlayer() )
                HandlePlayerCollision( POSITION );
        }
    }

    public void SetCoinWorth( int amount )
    {
        coinworth = amount;
    }

    /// <summary>
    /// Chooses between a head bop and the enemy hurting the player. A bop needs the contact point
    /// below the player's feet: for a grounded player at y 2.0 the point must be under 1.85, for an
    /// airborne one under 2.0.
    /// </summary>
    public void HandlePlayerCollision( Vector2 hitboxpos )
    {
        Player player = GameControls.player;
        float offset = -0.15f;
        if( !player.plat.GROUNDED )
            offset = 0f;

        bool jump = isboppable && hitboxpos.y < player.POSITION.y + offset;

        if( jump )
        {
            // If the player moves faster than 1 unit and away from the contact point, such as
            // rising after a jump, the whole contact is ignored.
            Vector2 diff = hitboxpos - player.POSITION;

            if( player.plat.VELOCITY.magnitude > 1f && Vector2.Dot( player.plat.VELOCITY, diff ) < 0 )
                return;
        }
        bool godbox = false;
        // With the godbox active, an unstunned enemy is always bopped without bouncing the player,
        // and a stunned enemy is left alone.
        if( player.GODBOXACTIVATED )
        {
            if( !life.STUNNED )
            {
                godbox = true;
                jump = true;
            }
            else
            {
                return;
            }
        }

        if( jump )
        {
            if( life.invincible )
                return;

            if( !godbox )
            {
                // A real bop bounces the player, resets currentjumpcount to zero and nudges the
                // camera upward.
                player.plat.AirJump( 1f, true );
                player.plat.currentjumpcount = 0;
                CAM.PUSH( Vector2.up );

                StateSaver.AddHeadbop();
            }

            VELOCITY = new Vector2( 0f, -3f );

            bool inv = life.invincible;

            if( player.GODBOXACTIVATED )
                life.invincible = false;

            // The damage direction is the reverse of the player's velocity, and the hit position
            // is taken relative to the enemy.
            life.Hurt( -player.plat.VELOCITY, hitboxpos - POSITION );

            life.invincible = inv;
            sfx.EnemyBopped();
            life.HeadBop();

        }
        else  if( !life.STUNNED )
        {
            // Side contact knocks the player away from the contact point at 20 and pushes the
            // enemy back at 5. A stunned enemy never reaches this branch, so it cannot hurt the
            // player, and only boppable enemies get stunned.
            Vector2 hitdir = ( player.POSITION - hitboxpos ).normalized;
            player.Hurt( hitdir * 20f );
            VELOCITY = -hitdir * 5f;

            if( isboppable )
                life.Stun();
        }
    }

    public void Push( Vector2 dir )
    {
        VELOCITY = dir;
    }

    /// <summary>
    /// A random start delay of up to 0.1 seconds spreads the polls of many enemies over several
    /// frames. Visibility is then sampled every 0.1 seconds with a 2.56 margin. beenOnScreen
    /// becomes true and is not reset in this class; PatrolBehaviour waits for it.
    /// </summary>
    IEnumerator CheckIfOnScreen()
    {
        yield return new WaitForSeconds( Random.Range( .001f, 0.1f ) );

        while( true )
        {
            onscreen = CAM.ONSCREEN( POSITION, 2.56f, 2.56f );
            if( scon.initialized != onscreen )
                scon.initialized = onscreen;

            if( onscreen )
                beenOnScreen = true;

            yield return new WaitForSeconds( 0.1f );
        }
    }

    /// <summary>
    /// Skipped for SkullType.none or when the player is dead. Particles appear only while the enemy
    /// is visible, but the kill is recorded and ammo may spawn even off screen; the extra explosion
    /// needs the player to wear a head named ghosthead.
    /// </summary>
    void DeathSkull()
    {
        if( skulltype != SkullType.none && !GameControls.player.life.DEAD )
        {
            if( onscreen )
            {
                DPrtcls.Spawn( DPrtcls.Type.bigexplosion, transform.position, scon );
                DPrtcls.Spawn( 3, DPrtcls.Type.smallexplosion, transform.position, scon );
                DPrtcls.Spawn( 5, DPrtcls.Type.bigblood, transform.position, scon );

                if( GameControls.player.HASHEAD && GameControls.player.head.name == "ghosthead" )
                    DressingSpawner.PLEASE.Explosion( transform.position );
            }


            StateSaver.AddKill( gameObject, coinworth );

            if( GValues.ShouldSpawnAmmo() )
            {
                DressingSpawner ds = FindObjectOfType<DressingSpawner>();
                ds.Spawn( ds.ammo, transform.position, true );
            }
        }
    }

    void ResetComboTimer()
    {
        StateSaver.COMBO.ResetTimer();
    }

    void Pushback()
    {
        VELOCITY = life.IMPACTDIRECTION.normalized * 3f;
    }

    /// <summary>
    /// A platformer enemy takes only the x component, while a physics object gets the whole vector
    /// as its velocity. Input longer than 0.01 sets moving and takes lookdir from the sign of x, so
    /// purely vertical input keeps the old facing.
    /// </summary>
    public void Move( Vector2 direction, bool imnotactuallymovinglol  = false )
    {
        if( plat != null )
            plat.Move( direction.x );
        else
            phys.VELOCITY = direction;



        if( direction.magnitude > 0.01f )
        {
            moving = true;
            if( direction.x > 0f )
                lookdir = 1;


            if( direction.x < 0f )
                lookdir = -1;
        }

        // Forces moving off after lookdir has been updated, so the facing can change without
        // starting the run animation.
        if( imnotactuallymovinglol )
            moving = false;


        // The stretch eases back toward 1,1 on each call and jumps to 1.2 wide and 0.9 tall on the
        // call where movement starts; it only recovers while Move keeps being called.
        scalestretching = Vector2.Lerp( scalestretching, Vector2.one, 12f * Time.deltaTime );
        if( !wasmoving && moving )
        {
            scalestretching = new Vector2( 1.2f, 0.9f );
        }
        wasmoving = moving;
    }

    /// <summary>
    /// A stun overrides run and idle and skips scaling. When the sign of the current x scale
    /// differs from lookdir, a new scale target is set before the stretched scale is applied.
    /// </summary>
    void HandleAnimations()
    {
        if( life.STUNNED )
        {
            scon.LoadAnimation( "hurt", true );
        }
        else
        {
            if( moving )
                scon.LoadAnimation( "run", true );
            else
                scon.LoadAnimation( "idle", true );

            if( handlescaling )
            {

                if( Mathf.Sign( scon.Scale.x ) != Mathf.Sign( lookdir ) )
                    scon.SetScaleTarget( lookdir, 1f, -1 );

                scon.SetScale( lookdir * scalestretching.x, 1f * scalestretching.y, -1);
 
            }
        }
        moving = false;
    }

    /// <summary>
    /// The radius starts at 0.25 and is replaced by the physics radius, then by the platformer
    /// circle radius if that exists. The godbox doubles it, so 0.25 becomes 0.5.
    /// </summary>
    public bool OnPlayer()
    {
        float radius = 0.25f;

        if( phys != null )
            radius = phys.radius;

        if( plat != null )
            radius = plat.circ.radius;

        if( GameControls.player.GODBOXACTIVATED )
            radius *= 2f;

        return GameControls.OnPlayer( POSITION + hitboxOffset, radius );
    }

    /// <summary>
    /// Measured from the transform rather than POSITION; the large value 666 is returned when no
    /// player is found.
    /// </summary>
    public float DistanceToPlayer()
    {
        Vector2 pos = transform.position;
        Player closest = GameControls.ClosestPlayer( pos, false );

        if( closest == null )
            return 666;

        Vector2 epos = closest.POSITION;

        return ( pos - epos ).magnitude;
    }

    public Vector2 DirToPlayer()
    {
        return ToPlayer().normalized;
    }

    public Vector2 ToPlayer()
    {
        return GameControls.player.POSITION - POSITION;
    }

    //random funcitons follow. judge, if you must

    public void Hurt()
    {
        // Applies up to five hits in random directions and stops once the enemy is dead.
        for( int i = 0 ; i < 5 ; i++ )
        {
            if( ! life.DEAD )
                life.Hurt( Random.insideUnitCircle );
        }
    }


}
