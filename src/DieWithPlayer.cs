/*
 * Kills this object some time after the player dies, either through the player's OnDeath event or
 * a direct Die call. Unless a delay is given, it grows with distance from the player, and the kill
 * runs in a coroutine that then removes this component.
 */
using System.Collections;
using UnityEngine;
public class DieWithPlayer : MonoBehaviour
{
    #region Fields
    PlatformerBrain plat;
    PhysicsObject phys;
    LifeShit life;
    #endregion
    void Start()
    {
        GetComponents();
        GameControls.player.life.OnDeath += OnPlayerDeath;
    }
    void GetComponents()
    {
        life = GetComponent<LifeShit>();
        plat = GetComponent<PlatformerBrain>();
        phys = GetComponent<PhysicsObject>();
    }
    void OnPlayerDeath()
    {
        OnPlayerDeath(-1);
    }
    void OnPlayerDeath(float delay)
    {
        // Objects with neither a PlatformerBrain that has a body nor a PhysicsObject are ignored.
        if ((plat != null && plat.body != null) || phys != null)
        {
            Vector2 pos = Vector2.zero;
            if (plat != null)
            {
                pos = plat.POSITION;
            }
            else
            {
                pos = phys.POSITION;
            }
            float time = delay;
            if (delay < 0)
            {
                // A negative delay means automatic: 40 units from the player gives 1 second, so
                // farther objects die later.
                time = (GameControls.player.POSITION - pos).magnitude * 0.025f;
            }
            StartCoroutine("DelayedDeath", time);
        }
    }
    IEnumerator DelayedDeath(float time)
    {
        yield return new WaitForSeconds(time);
        EnemyBrain e = GameControls.EnemyIn(gameObject);
        if (e != null)
        {
            e.skulltype = EnemyBrain.SkullType.none;
        }
        if (life != null)
        {
            life.IMPACTDIRECTION = Random.insideUnitCircle * 20;
            life.Die();
        }
        else
        {
            Destroy(gameObject);
        }
        Destroy(this);
    }
    public void Die(float delay = -1)
    {
        // Die may run before Start has fetched the components, so they are looked up here first.
        if (life == null)
        {
            GetComponents();
        }
        OnPlayerDeath(delay);
    }
}
