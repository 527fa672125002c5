/*
 * Forwards contacts from a child collider to its FakePlatform and disables the solid collider
 * while the platform is hidden. A trigger collider stays enabled, so its enter events can keep
 * delaying the platform's return.
 */
using UnityEngine;

public class FakePlatformCollider : MonoBehaviour {

    public FakePlatform plat;

    BoxCollider2D col;

    void Start()
    {
        col = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        if(!col.isTrigger)
            col.enabled = !plat.hidden;
    }

    void OnCollisionEnter2D(Collision2D c)
    {
        plat.OnCollision(c);
    }

    void OnTriggerEnter2D(Collider2D c)
    {
        plat.OnTrigger();
    }
}
