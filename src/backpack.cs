/*
 * A carried backpack whose Type chooses its idle animation and its effect when used. Two Cooldowns
 * drive it: useCooldown gates GetUsed through CANUSE, and the running period of activatedCooldown
 * is the ACTIVATED window. Both count only while the item is on the player. Update records CANUSE
 * and ACTIVATED before counting, so it can fire one-shot recharge and expiry effects, and
 * UpdateStates runs each type's per-frame behaviour. The CarryItem events hooked in Awake handle
 * pickup, swapping out a worn pack, drop and bounce.
 */
using UnityEngine;

public class Backpack : MonoBehaviour {

    public CarryItem item;
    FlickeringColor flicker;

    DressingSpawner dress;


    float dropTimer;

    public float cooldown = 5;

    public float usetime = 5;
    Cooldown useCooldown;
    Cooldown activatedCooldown;

    HUDBackpack hud;

    public enum Type
    {
        reload = 0,
        invincibility, fastShot, explosion, ball, ankh, nothing = -1
    }

    public Type mType;

    public bool wasjustpickedup;
    /// <summary>
    /// True while activatedCooldown is running; Stop, used in OnDrop and at the end of the
    /// explosion ring, ends it early.
    /// </summary>
    public bool ACTIVATED { get { return !activatedCooldown.DONE; } }

    public bool CANUSE { get { return useCooldown.DONE; } }

    /// <summary>
    /// Calls the same Stop that Start uses to put the use cooldown in its starting state.
    /// </summary>
    public void MakeUsable()
    {
        useCooldown.Stop();
    }

    void Awake()
    {
        item = GetComponent<CarryItem>();

        item.OnDrop += OnDrop;
        item.OnHurtDrop += OnHurtDrop;

        item.OnPickup += OnPickup;

        item.OnBounce += OnBounce;

        item.OnBeforePickup += OnBeforePickup;
    }

    
	/// <summary>
	/// Each type picks a different first animation frame; Type.nothing adds no idle animation here.
	/// </summary>
	void Start ()
    {

        if (mType == Type.reload) item.scon.AddAnimation("idle", 154, 6, true);

        if (mType == Type.fastShot) item.scon.AddAnimation("idle", 160, 6, true);
        if (mType == Type.explosion) item.scon.AddAnimation("idle", 172, 6, true);
        if (mType == Type.invincibility) item.scon.AddAnimation("idle", 178, 6, true);
        if (mType == Type.ball) item.scon.AddAnimation("idle", 184, 6, true);

        if (mType == Type.ankh) item.scon.AddAnimation("idle", 166, 6, true);

        hud = gameObject.AddComponent<HUDBackpack>();
        
        // Built in Start rather than Awake, so values of cooldown and usetime set on the component
        // are used.
        useCooldown = new Cooldown(cooldown, false);
        useCooldown.Stop();

        activatedCooldown = new Cooldown(usetime, false);
        activatedCooldown.Stop();

        flicker = item.scon.flicker;
    }


    DPrtclsObjct invbubble;

    int explosionCounter;

    float statetimer;


	void Update ()
    {
        if (!CANUSE)
            dropTimer -= Time.deltaTime;

        // Snapshots taken before counting, so the checks below can spot the frame on which each
        // state changes.
        bool lastusable = CANUSE;
        bool lastactivated = ACTIVATED;

        if (item.ONPLAYER)
        {
            useCooldown.Count();
            activatedCooldown.Count();
        }

        UpdateStates();

        // Recharge effects play when the pack becomes usable. OnPickup resets the cooldown to 0.1
        // s and sets wasjustpickedup, so this change right after pickup passes silently.
        if(!lastusable && CANUSE)
        {
            if(!wasjustpickedup)
            {
                DPrtcls.Spawn(3, DPrtcls.Type.sweat, transform.position, item.scon, new Vector2(-item.lookdir, 1) * 0.5f);
                DPrtcls.Spawn(5, DPrtcls.Type.twirl, transform.position, item.scon, new Vector2(-item.lookdir, 1));
                item.sfx.BackpackRecharge(mType);

                hud.CanUseSplash();
            }
            wasjustpickedup = false;
            
        }

        if(lastactivated && !ACTIVATED)
        {
            DPrtcls.Spawn(3, DPrtcls.Type.flare, transform.position, item.scon, Vector2.up * 2);
            DPrtcls.Spawn(3, DPrtcls.Type.blood, transform.position, item.scon);
        }
    }

    void UpdateStates()
    {
        // A shared pacing timer for the per-type ticks; GetUsed zeroes it, so the first tick fires
        // on the next frame.
        statetimer -= Time.deltaTime;
        
        if(ACTIVATED)
        {
            item.scon.SetScale(1.5f, 1.5f);

            item.Rumble(0.05f, 1.25f);
        }
        else
        {
            // Cleared whenever inactive, so every activation starts its explosion ring or
            // GodBoxPop sequence from 0.
            explosionCounter = 0;
        }

        if(mType == Type.explosion)
        {
            if(ACTIVATED)
            {
                if (statetimer < 0)
                {
                    // A ring of 7 explosions, 0.05 s apart. Each tick calls Reset(-1) to keep the
                    // activation going; the 8th tick (counter 8 > 7) stops it. `dress` is only set
                    // in GetUsed, which starts every activation.
                    float div = 7;

                    explosionCounter++;

                    if (explosionCounter > div)
                    {
                        activatedCooldown.Stop();
                        statetimer = 1;
                    }
                    else
                    {
                        activatedCooldown.Reset(-1);
                        statetimer = 0.05f;

                        float a = explosionCounter * Mathf.PI * 2 / div;
                        a *= GameControls.player.plat.LOOKDIR;

                        // For LOOKDIR −1, a = π − θ, which mirrors the ring left to right. Counter
                        // 1 gives θ ≈ 0.898 and an offset of (2.18, 2.74) facing right or (−2.18,
                        // 2.74) facing left.
                        if (GameControls.player.plat.LOOKDIR < 0)
                        {
                            a += Mathf.PI;
                        }

                        dress.Explosion(item.POSITION + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 3.5f);
                    }
                }
            }
        }
        else if(mType == Type.invincibility)
        {
            if(ACTIVATED)
            {
                if (statetimer < 0)
                {
                    // While active, every 0.666 s this plays a rising GodBoxPop step and spawns a
                    // burst of particles.
                    statetimer = 0.666f;
                    GameControls.player.sfx.GodBoxPop(explosionCounter);
                    explosionCounter++;
                    DPrtcls.Spawn(DPrtcls.Type.exclamationPoint, transform.position, item.scon, Vector2.up);

                    for (int i = 0; i < 6; i++)
                    {
                        DPrtcls.Spawn(DPrtcls.Type.sweat, transform.position, item.scon, (Vector2.up + ((Vector2.right * GameControls.player.plat.LOOKDIR))));
                    }
                }
            }
            else
            {
                if(invbubble != null)
                {
                    invbubble.Deactivate();
                    invbubble = null;
                }
            }

            // godmode follows the worn box's activation unless debug god mode owns it.
            if (!DebugControls.debugGodMode && item.ONPLAYER)
            {
                GameControls.godmode = ACTIVATED;
            }
        }

        // fastShot fires InfShoot on every active frame; GetUsed turns this mode on and off.
        if(mType == Type.fastShot && ACTIVATED && GameControls.player.HASGUN)
        {
            GameControls.player.gun.InfShoot();
        }
    }
    
    void OnPickup()
    {
        wasjustpickedup = true;

        item.player.GetBackpack(this);
        item.sfx.BackpackPickup(mType);

        // Makes the pack usable again almost at once; wasjustpickedup stops that from looking like
        // a recharge.
        useCooldown.Reset(0.1f);

        if (mType == Type.reload) PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.backpack, "backpack");

        if (mType == Type.explosion) PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.lilchick, "lilchick");

        if (mType == Type.invincibility) PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.godbox, "godbox");

        if (mType == Type.fastShot) PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.sharkfin, "sharkfin");

        if (mType == Type.ankh)
        {
            PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.ankh, "ankh");
            SteamHandler.SetAchievement("ankh");
        }
        if (mType == Type.ball) PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.ball, "ball");

    }

    /// <summary>
    /// Runs only when the player already wears a backpack. If ALLOWPICKUP holds, the worn pack is
    /// dropped so this one replaces it; if not, the pickup is blocked and the reload prompt is
    /// shown.
    /// </summary>
    void OnBeforePickup()
    {
        if (item.player.HASBACKPACK)
        {
            if (item.player.ALLOWPICKUP)
            {
                item.player.pickedSomethingUp = true;
                item.onAltar = false;

                if (item.player.HASBACKPACK)
                    item.player.backpack.item.Drop();

            }
            else
            {
                item.PreventPickup();
                GameControls.ShowInputPromptReload(item.physics.POSITION);
            }
        }
    }

    void OnDrop()
    {
        // Dropping the god box ends godmode at once instead of waiting for its timer.
        if(mType == Type.invincibility)
        {
            GameControls.godmode = false;
        }
        item.sfx.BackpackDrop();
        item.player.LoseBackpack();

        activatedCooldown.Stop();
    }

    /// <summary>
    /// The hurt path only clears the player's reference and ends the activation; it plays no drop
    /// sound and leaves godmode as it is.
    /// </summary>
    void OnHurtDrop()
    {
        item.player.backpack = null;
        activatedCooldown.Stop();
    }

    void OnBounce()
    {
        item.sfx.BackpackBounce();
    }
    /// <summary>
    /// Does nothing while recharging. After a use, the pack can't be used again until `cooldown`
    /// seconds of wearing have passed.
    /// </summary>
    public void GetUsed()
    {
        if (CANUSE)
        {
            dress = FindObjectOfType<DressingSpawner>();

            // fastShot toggles: a use while inactive starts an open-ended activation with
            // Reset(-1), and a use while active stops it.
            if (mType == Type.fastShot)
            {
                if (activatedCooldown.DONE)
                {
                    activatedCooldown.Reset(-1);
                }
                else activatedCooldown.Stop();
            }
            else
            {
                activatedCooldown.Reset(usetime);
            }
            useCooldown.Reset(cooldown);
            statetimer = 0;

            if(mType == Type.reload)
            {
                dress.Spawn(dress.ammo, transform.position, false);
                GameControls.player.sfx.GunInstantReload();
            }

            if(mType == Type.ball)
            {
                // Keeps the horizontal velocity and sets an upward velocity of 15.
                GameControls.player.plat.VELOCITY = new Vector2(GameControls.player.plat.VELOCITY.x, 15);
            }

            if(mType == Type.ankh)
            {
                // Hurts the player on purpose, with knockback opposite to the facing direction.
                GameControls.player.Hurt(Vector2.left * GameControls.player.plat.LOOKDIR * 2);
            }

            item.sfx.BackpackUse(mType);
        }
    }
}
