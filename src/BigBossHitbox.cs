/*
 * Relays hits and contacts on a boss hitbox to subscribers through delegate fields. Bullets and
 * explosions arrive through the public Hit overloads, while player and enemy contact comes from
 * Unity's 2D trigger and collision callbacks. Player events pass this hitbox's own object as the
 * subject, enemy events pass the other object, and events with no subscribers are skipped.
 */
using UnityEngine;

public class BigBossHitbox : MonoBehaviour
{
    public HitboxEvent OnBulletHit;
    public HitboxEvent OnExplosionHit;
    public HitboxEvent OnPlayerContact;
    public HitboxEvent OnPlayerLostContact;
    public HitboxEvent OnEnemyContact;
    public HitboxEvent OnEnemyLostContact;

    private PolygonCollider2D col;
    /// <summary>
    /// Start applies this tag rather than Awake, so the tag is in place only from the object's
    /// first active frame.
    /// </summary>
    public static string BOSSTAG = "BigBoss";
    void Awake()
    {
        col = GetComponent<PolygonCollider2D>();
    }

    private void Start()
    {
        gameObject.tag = BOSSTAG;
    }

    void Update()
    {
        
    }
    /// <summary>
    /// Both Hit overloads forward the projectile's object, not the boss, as the event subject.
    /// </summary>
    public void Hit(Bullet b)
    {
        TryInvoke(OnBulletHit, b.gameObject);
    }
    public void Hit(Explosion e)
    {
        TryInvoke(OnExplosionHit, e.gameObject);
    }
    /// <summary>
    /// Contact starts on trigger enter and ends on trigger exit or collision exit.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.gameObject.CompareTag("Player"))
        {
            TryInvoke(OnPlayerContact, gameObject);
        }
        else if (c.gameObject.CompareTag("Enemy"))
        {
            TryInvoke(OnEnemyContact, c.gameObject);
        }
    }
    private void OnTriggerExit2D(Collider2D c)
    {
        if (c.gameObject.CompareTag("Player"))
        {
            TryInvoke(OnPlayerLostContact, gameObject);
        }
        else if (c.gameObject.CompareTag("Enemy"))
        {
            TryInvoke(OnEnemyLostContact, c.gameObject);
        }
    }
    /// <summary>
    /// Contact ending is reported from both exit callbacks, so it still fires after SetIsTrigger
    /// turns the collider solid.
    /// </summary>
    private void OnCollisionExit2D(Collision2D c)
    {
        if (c.gameObject.CompareTag("Player"))
        {
            TryInvoke(OnPlayerLostContact, gameObject);
        }
        else if (c.gameObject.CompareTag("Enemy"))
        {
            TryInvoke(OnEnemyLostContact, c.gameObject);
        }
    }
    /// <summary>
    /// The null check covers an event with no subscribers, since invoking a null delegate throws.
    /// </summary>
    private void TryInvoke(HitboxEvent e, GameObject s)
    {
        if (e != null)
        {
            e(s);
        }
    }
    /// <summary>
    /// This relies on Awake having found a PolygonCollider2D on the same object; otherwise col is
    /// null.
    /// </summary>
    public void SetIsTrigger(bool b)
    {
        col.isTrigger = b;
    }
    public delegate void HitboxEvent(GameObject subject);
}
