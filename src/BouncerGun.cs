/*
 * Configures a Gun as the bouncer weapon: automatic fire, five rounds, and a 0.2 s shot cooldown.
 * Each OnShoot spawns a bullet with the bouncer behavior, then applies recoil and a sound.
 */
using UnityEngine;

public class BouncerGun : MonoBehaviour
{
    Gun gun;

    private void Awake()
    {
        gun = GetComponent<Gun>();
        gun.OnShoot += Shoot;
        gun.OnCanShoot += DropShell;

        gun.AutomaticFire(true);
        gun.SetSpread(0.025f);
        gun.SetAmmo(5);
        gun.SetShootCD(0.2f);
        gameObject.name = "bouncer";
    }

    private void Start()
    {
        gun.scon.AddAnimation("idle", 18, 6, true);
    }


    private void Shoot()
    {
        Bullet bl = gun.SpawnBullet(12.5f, 1.5f, "bouncer");
        gun.PushPlayer(2);
        gun.PushBack(1);
        gun.item.sfx.RifleShoot();
    }

    private void DropShell()
    {
    }
}
