/*
 * Sets up a Gun as the laser. Each OnShoot spawns a bullet with the laser behavior, speed 1 and
 * lifetime 1, and plays the laser sound; ammo comes from the laserAmmo game value.
 */
using UnityEngine;

public class Lasergun : MonoBehaviour
{
    Gun gun;

    private void Awake()
    {
        gun = GetComponent<Gun>();
        gun.scon.AddAnimation("idle", 12, 6, true);
        gun.OnShoot += Shoot;
        gun.OnCanShoot += DropShell;

        gun.SetSpread(0.05f);
        gun.SetAmmo(GValues.Get(GValues.INTVALUE.laserAmmo));
        gun.SetAmmoCost(1);
        gun.SetShootCD(0.3f);
        gun.AutomaticFire(true);

        gameObject.name = "lasergun";
    }

    private void Shoot()
    {
        gun.SpawnBullet(1, 1, "laser");
        gun.item.sfx.LasergunShoot();
    }

    private void DropShell()
    {
    }
}
