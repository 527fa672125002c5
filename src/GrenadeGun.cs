/*
 * Sets up a Gun as the rocket launcher, holds it tilted upward each frame and spawns slow grenade
 * bullets on shoot. The name rocketgun is the one Gun matches when unlocking it on pickup.
 */
using UnityEngine;

public class GrenadeGun : MonoBehaviour
{
    Gun gun;

    private void Start()
    {
        gun = GetComponent<Gun>();
        gun.scon.AddAnimation("idle", 18, 6, true);
        gun.OnShoot += Shoot;

        gun.AutomaticFire(true);
        gun.SetSpread(0.025f);
        gun.SetAmmo(GValues.Get(GValues.INTVALUE.rocketAmmo));
        gun.SetShootCD(0.3f);
        gameObject.name = "rocketgun";
    }

    private void Update()
    {
        gun.scon.SetRotationTarget(new Vector2(1 * gun.item.lookdir, 0.3f), 0.2f);
    }

    private void Shoot()
    {
        Bullet bl = gun.SpawnBullet(1, 5, "grenade");
        gun.MuzzleFlare();
        gun.PushPlayer(5);
        gun.PushBack(0.5f);
        gun.item.sfx.RifleShoot();
    }
}
