/*
 * Weapon component carried as an item: it tracks ammo, cooldowns and aim, reads fire input while
 * held, and raises events that weapon scripts such as BouncerGun or Lasergun subscribe to so they
 * can spawn bullets. Awake wires it to the sibling CarryItem's pickup, drop, bounce and
 * positioning events. FixedUpdate derives the aim from the item's rotation and the player's
 * facing, and Update counts cooldowns and calls Shoot. The OnShoot handlers call SpawnBullet,
 * MuzzleFlare, PushPlayer and PushBack, which all read the shared shootdir.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    public delegate void GunEvent();
    public event GunEvent OnShoot;
    public event GunEvent OnShootEmpty;
    public event GunEvent OnCanShoot;
    public event GunEvent OnReload;
    public event GunEvent OnReloadStart;
    public event GunEvent OnDrop;
    public event GunEvent OnPickup;

    public enum Type
    {
        rifle = 1,
        shotgun = 2,
        laser = 3,
        rocket = 4,
        lightning = 5,
        nothing = 0
    }

    //bool out of ammo
    public bool OUTOFAMMO
    {
        // Empty means fewer rounds than one shot costs: with cost 1, ammo 1 still fires and ammo 0
        // does not.
        get { return ammo < ammocost; }
    }

    public bool AMMOFULL
    {
        // Uses equality, so ammo raised above ammomax through AMMO counts as not full.
        get { return ammo == ammomax; }
    }

    public Type mType;
    public GameObject pre_bullet;
    public GameObject pre_laser;
    public LayerMask enemymask;
    public SCON scon;
    public CarryItem item;

    /// <summary>
    /// Radius of the random offset that SpawnBullet adds to shootdir.
    /// </summary>
    private float spread = 0.25f;
    private int ammo = 5;
    private int ammomax = 5;
    private int ammocost = 1;

    public int MAXAMMO
    {
        get { return ammomax; }
        set { ammomax = value; }
    }
    public int AMMO
    {
        get { return ammo; }
        set { ammo = value; }
    }
    public int AMMOCOST
    {
        get { return ammocost; }
    }


    public bool ISRELOADING
    {
        get { return false; }
    }

    //true if shooting and on player
    public bool ISSHOOTING
    {
        get { return !shootCD.DONE && item.ONPLAYER; }
    }

    public Cooldown shootCD;
    public Cooldown reloadCD;

    public Vector2 shootdir;
    public Vector2 ShootDir
    {
        get { return shootdir; }
    }

    public void SetReloadCD(float length)
    {
        reloadCD.LENGTH = length;
        reloadCD.Stop();
    }

    public void SetShootCD(float length)
    {
        shootCD.LENGTH = length;
        shootCD.Stop();
    }

    public void SetAmmo(int value)
    {
        // Fills the magazine and sets its capacity to the same value, then redraws the HUD, so hud
        // must already exist.
        ammo = ammomax = value;
        hud.ResetHUD();
    }
    public void SetAmmoCost(int value)
    {
        ammocost = value;
    }

    public void SetSpread(float value = 0.25f)
    {
        spread = value;
    }

    private bool automaticfire;
    public void AutomaticFire(bool value = true)
    {
        automaticfire = value;
    }

    public HUDAmmo hud;

    private bool infiniteammo;

    private void Awake()
    {
        // The HUD is created only if none was assigned, and both cooldowns start stopped.
        if (hud == null)
        {
            hud = gameObject.AddComponent<HUDAmmo>();
        }
        scon = GetComponentInChildren<SCON>();
        item = GetComponent<CarryItem>();
        shootCD = new Cooldown(0.15f, false);
        shootCD.Stop();
        reloadCD = new Cooldown(0.5f, false);
        reloadCD.Stop();

        item.OnPickup += OnPickupFunc;
        item.OnDrop += OnDropFunc;
        item.OnBounce += OnBounce;
        item.OnBeforeSetLocPos += ReloadAnim;
        item.OnBeforePickup += OnBeforePickup;

        shootdir = new Vector2(1, 0);
    }

    private void FixedUpdate()
    {
        if (item.ONPLAYER)
        {
            // The item's rotation is mirrored on x when the player's sprite is flipped (negative x
            // scale), so shootdir follows the facing.
            int dir = 1;
            if (item.player.scon.Scale.x < 0)
            {
                dir = -1;
            }
            shootdir = new Vector2(dir * item.scon.ROTATION.x, item.scon.ROTATION.y);
        }
    }

    private void Update()
    {
        if (item.ONPLAYER)
        {
            if (!item.player.WRECKED)
            {
                // Layer offset follows the look direction and is inverted while the player is on a
                // wall (walldir non-zero).
                int dir = 1;
                if (item.player.plat.LOOKDIR < 0)
                {
                    dir = -1;
                }
                if (item.player.plat.walldir != 0)
                {
                    dir *= -1;
                }
                item.layeroffset = dir;


                // before records whether the cooldown was still running, so OnCanShoot, the ready
                // sound and the shell ejection happen once, on the frame it finishes.
                bool before = !shootCD.DONE;
                shootCD.Count();
                // The fastShot backpack advances the shot cooldown a second time each frame.
                if (GameControls.BackpackIsActive(Backpack.Type.fastShot))
                {
                    shootCD.Count();
                }
                if (before && (shootCD.DONE == true))
                {
                    if (OnCanShoot != null)
                    {
                        OnCanShoot.Invoke();
                    }
                    item.sfx.GunOnCanShoot();
                    ParticleBank.SPAWN.BulletShell(item.scon, shootdir.x);
                }
                // shootingCooldown is a separate input lockout set by SetCooldown; while it is
                // positive it counts down and no fire input is read.
                if (shootingCooldown < 0)
                {
                    if (!item.player.GODBOXACTIVATED)
                    {
                        // Holding fire repeats only for an automatic gun with ammo. A
                        // semi-automatic or empty gun needs a fresh press, so an empty automatic
                        // clicks once per press.
                        if (automaticfire && !OUTOFAMMO)
                        {
                            if (PlayerControls.ShootPressed())
                            {
                                Shoot();
                            }
                        }
                        else
                        {
                            if (PlayerControls.ShootOnDown())
                            {
                                Shoot();
                            }
                        }
                    }
                    else
                    {
                        // With the god box active, a press shows a speech bubble instead of
                        // firing.
                        if (PlayerControls.ShootOnDown())
                        {
                            ParticleBank.SPAWN.SpeechBubble(item.player.scon, SpeechSubjectBubble.SpeechBubbleType.pface);
                        }
                    }
                }
                else
                {
                    shootingCooldown -= Time.deltaTime;
                }

                // In this level the gun refills itself whenever it is short of ammo and not
                // mid-shot.
                if (CurrentLevelCounter.IsLevel("deadland"))
                {
                    if (!AMMOFULL && !ISSHOOTING)
                    {
                        ActuallyReload();
                    }
                }
            }
            // Eases any recoil or reload offset back to zero at rate 6 * deltaTime.
            item.positionoffset = Vector2.Lerp(item.positionoffset, Vector2.zero, 6 * Time.deltaTime);
        }
    }

    float shootingCooldown = 0;
    public void SetCooldown(float val = 0.25f)
    {
        shootingCooldown = val;
    }

    private void OnBeforePickup()
    {
        // If the player already holds a gun, the pickup either drops the held gun to make room or,
        // when pickup is not allowed, is blocked and shows the reload prompt at the item.
        if (item.player.HASGUN)
        {
            if (item.player.ALLOWPICKUP)
            {
                item.player.pickedSomethingUp = true;
                item.onAltar = false;
                if (item.player.HASGUN)
                {
                    item.player.gun.item.Drop();
                }
            }
            else
            {
                item.PreventPickup();
                GameControls.ShowInputPromptReload(item.physics.POSITION, false);
            }
        }
    }

    private void OnPickupFunc()
    {
        item.rotateWithCarrier = false;
        if (OnPickup != null)
        {
            OnPickup.Invoke();
        }
        if (item.player != null)
        {
            item.player.GetGun(this);
        }

        // Unlocks the spawner entry matching the object name, which each weapon script sets on its
        // gameObject; afterwards fire input is locked for the default 0.25 s.
        if (name.ToLower() == "rifle")
        {
            PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.rifle, "rifle");
        }
        if (name.ToLower() == "shotgun")
        {
            PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.shotgun, "shotgun");
        }
        if (name.ToLower() == "lightninggun")
        {
            PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.lightninggun, "lightninggun");
        }
        if (name.ToLower() == "rocketgun")
        {
            PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.rocketgun, "rocketgun");
        }
        if (name.ToLower() == "lasergun")
        {
            PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.lasergun, "lasergun");
        }

        SetCooldown();
    }

    private void OnDropFunc()
    {
        if (OnDrop != null)
        {
            OnDrop.Invoke();
        }
        item.player.LoseGun();
        InteruptReload();
        item.positionoffset = Vector2.zero;
    }

    private void OnBounce()
    {
        item.sfx.GunBounce();
    }

    //bounce shot is no longer used
    private void BounceShot()
    {
        shootdir = item.scon.ROTATION;
        if (item.physics.VELOCITY.magnitude > 3 && Vector2.Dot(shootdir, item.physics.LATESTSURFACE.surfacenormal) > 0)
        {
            item.physics.VELOCITY = (item.physics.LATESTSURFACE.surfacenormal + UnityEngine.Random.insideUnitCircle * 0.5f) * 10;
            if (OnShoot != null)
            {
                OnShoot.Invoke();
            }
            if (infiniteammo == false)
            {
                ammo -= ammocost;
            }
        }
    }


    public void Shoot()
    {
        if (item.player == null)
        {
            return;
        }
        // Fires when the shot cooldown is done, or when the item is not on the player. OnShoot
        // runs before ammo is taken, so handlers still see the count from before the shot, and the
        // cooldown then restarts.
        if (shootCD.DONE || !item.ONPLAYER)
        {
            if (OUTOFAMMO)
            {
                item.sfx.GunShootEmpty();
                item.scon.SetRotation(new Vector2(1, 0), 180);
                item.player.OnEmptyGun();
                if (OnShootEmpty != null)
                {
                    OnShootEmpty.Invoke();
                }
            }
            else
            {
                if (OnShoot != null)
                {
                    OnShoot.Invoke();
                }
                if (infiniteammo == false)
                {
                    ammo -= ammocost;
                }
                shootCD.Reset(-1);
            }

        }
    }

    /// <summary>
    /// Only the shot cooldown gates this shot; it does not check ammo or the holder and spends
    /// nothing.
    /// </summary>
    public void InfShoot()
    {
        if (shootCD.DONE)
        {
            if (OnShoot != null)
            {
                OnShoot.Invoke();
            }
            shootCD.Reset(-1);
        }
    }

    public void MuzzleFlare()
    {
        // When the player moves along the aim (positive dot product), the player's horizontal
        // velocity is added to the direction given to the flare; the flare sits 0.64 along
        // shootdir.
        Vector2 counteract = shootdir;
        if (item.player != null)
        {
            if (Vector2.Dot(shootdir, item.player.plat.VELOCITY) > 0)
            {
                counteract += new Vector2(item.player.plat.VELOCITY.x, 0);
            }
        }
        ParticleBank.SPAWN.MuzzleFlare(item.scon, counteract, shootdir * 0.64f);
    }

    float lowergunDelay;
    /// <summary>
    /// Runs before the item sets its local position. After 0.25 s out of ammo the gun droops to (1,
    /// -0.5), or jitters randomly with the shark fin active; with ammo the delay resets and the
    /// pose levels out.
    /// </summary>
    private void ReloadAnim()
    {
        if (ISRELOADING)
        {
            item.defaultrotation = new Vector2(1, -0.75f);
            item.locposoffset = new Vector2(-0.2f, -0.05f);
        }
        else
        {
            if (OUTOFAMMO)
            {
                lowergunDelay += Time.deltaTime;
                if (lowergunDelay > 0.25f)
                {
                    if (GameControls.player.SHARKFINACTIVATED)
                    {
                        item.defaultrotation = Vector2.right + UnityEngine.Random.insideUnitCircle * 0.8f;
                    }
                    else
                    {
                        item.defaultrotation = new Vector2(1, -0.5f);
                    }
                    item.locposoffset = new Vector2(0f, -0.05f);
                }
            }
            else
            {
                lowergunDelay = 0;
                item.defaultrotation = new Vector2(1, 0);
                item.locposoffset = Vector2.zero;
            }
        }
    }

    //actually complete the reload process
    public void ActuallyReload()
    {
        // Reloading from empty also locks fire input for 0.25 s.
        if (ammo == 0)
        {
            SetCooldown();
        }
        ammo = MAXAMMO;
        item.sfx.GunReload();
        if (OnReload != null)
        {
            OnReload.Invoke();
        }
        DPrtcls.Spawn(3, DPrtcls.Type.sweat, transform.position, scon, -shootdir + Vector2.up);

        StateSaver.AddReload();

        // Kicks the gun 0.2 perpendicular to the aim, scaled by lookdir; Update eases the kick
        // back to zero.
        item.positionoffset = new Vector2(shootdir.y, shootdir.x) * -0.2f * item.lookdir;
    }

    //reload function, currently not used
    public int PutInAmmo(int amount)
    {
        if (!AMMOFULL)
        {
            if (OnReload != null)
            {
                OnReload.Invoke();
            }
        }
        ammo += amount;
        if (MAXAMMO - ammo < 0)
        {
            int leftovers = ammo - MAXAMMO;
            ammo = MAXAMMO;
            return leftovers;
        }
        return 0;
    }

    /// <summary>
    /// Only signals the start of a reload, with a sound and OnReloadStart, when the gun is not
    /// full; ammo is not changed here.
    /// </summary>
    public void Reload(float time = 0.5f)
    {
        if (!AMMOFULL)
        {
            item.sfx.GunStartReloading();
            if (OnReloadStart != null)
            {
                OnReloadStart.Invoke();
            }
        }
    }

    public void InteruptReload()
    {
        reloadCD.Stop();
    }
    
    public Bullet SpawnBullet(float speed = 25, float lifetime = 5, string mod = "none")
    {
        // The spread offset is added without renormalizing: with spread 0.025, the direction moves
        // by at most 0.025.
        Vector2 finalshootdir = shootdir + UnityEngine.Random.insideUnitCircle * spread;

        GameObject ins = Instantiate(pre_bullet);
        Bullet b = ins.GetComponent<Bullet>();
        b.gun = this;
        b.Setup(transform.position, finalshootdir, speed, lifetime);
        StateSaver.AddShot();
        b.gun = this;
        // The mod string attaches the matching behavior component, and an unrecognized mod adds
        // none. The component's Start runs later, after Setup has placed the bullet.
        if (mod == "rifle")
        {
            ins.AddComponent<RifleBullet>();
        }
        if (mod == "shotgun")
        {
            ins.AddComponent<ShotgunBullet>();
        }
        if (mod == "laser")
        {
            ins.AddComponent<LaserBullet>();
        }
        if (mod == "bouncer")
        {
            ins.AddComponent<BouncerBullet>();
        }
        if (mod == "lightning")
        {
            ins.AddComponent<LightningBullet>();
        }
        if (mod == "grenade")
        {
            ins.AddComponent<Grenade>();
        }
        return b;
    }


    public void PushPlayer(float force = 1)
    {
        // Recoil adds 3 * force opposite the aim to the player's velocity, cut to a tenth while
        // ducking, then clamps any downward velocity to 0. Force 2 gives 6 units; shooting
        // straight up from rest yields (0, -6), which is clamped to (0, 0).
        if (item.ONPLAYER)
        {
            Vector2 transfervelocity = item.player.plat.VELOCITY;
            Vector2 norm = shootdir.normalized;
            if (item.player.ISDUCKING)
            {
                force *= 0.1f;
            }
            transfervelocity += norm * -force * 3;
            if (transfervelocity.y < 0)
            {
                transfervelocity.y = 0;
            }
            item.player.plat.VELOCITY = transfervelocity;
        }
    }

    public void PushBack(float amount = 1)
    {
        // Visual kick: squashes the gun to (1 + 0.5a, 1 - 0.3a), so a = 1 gives (1.5, 0.7). It
        // also offsets the gun 0.2a back along the aim and pushes the camera 4a along it.
        item.scon.SetScale(1 + amount * 0.5f, 1 - amount * 0.3f, -1);
        item.positionoffset = shootdir * amount * -0.2f;
        CAM.PUSH(shootdir * amount * 4);
    }

    public void InfiniteAmmo()
    {
        infiniteammo = true;
    }
}
