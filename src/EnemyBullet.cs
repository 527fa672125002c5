/*
 * Turns a generic Bullet into an enemy bullet: Start adds the idle animation and hooks the hit
 * events, Update runs the bullet's player check each frame, and a wall or subject hit ends the
 * bullet, with a subject hit also pushing that enemy along the bullet's direction.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{

    Bullet b;

    void Start()
    {

        b = GetComponent<Bullet>();
        b.scon.AddAnimation( "idle", 86, 6 );

        b.OnHitWall += Wall;
        b.OnHitSubject += Enemy;
    }

    void Update()
    {
        b.RegularPlayerCheck();
    }

    void Wall( GameObject s )
    {
        b.WallHit( s );
        b.Die();
    }

    void Enemy( GameObject s )
    {
        b.EnemyHit( s );
        b.Die();

        GameControls.EnemyIn( s ).Push( b.velocity.normalized );
    }

}
