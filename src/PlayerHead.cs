/*
 * Runs a head item the player can carry. It reacts to CarryItem pickup and drop events, and while
 * worn it positions itself each frame according to the body's current animation name. Awake
 * subscribes to those events and looks up the child SCON, so CarryItem and LifeShit must sit on
 * the same object. Picking a head up registers it with the player, plays a sound, sets its weight
 * and unlocks that head type in PlayerItemSpawner.
 */
using UnityEngine;

public class PlayerHead : MonoBehaviour
{

    public bool cameraFollow;

    public LifeShit life;
    public CarryItem item;
    public SCON scon;
    /// <summary>
    /// Offsets used for each body animation; any animation not listed in OnPlayer gets zero.
    /// </summary>
    Vector2 idlepos = new Vector2(0.08f, 0.32f);
    Vector2 runningpos = new Vector2(0.13f, 0.32f);
    Vector2 walkpos = new Vector2(0.12f, 0.29f);
    Vector2 jumpingpos = new Vector2(0.1f, 0.38f);
    Vector2 wallpos = new Vector2(-0.02f, 0.42f);

    public HUDHead hud;

    public HeadType mType;
    public enum HeadType
    {
        nothing = -1,
        skull,
        teddy,
        brick,
        gun,
        ghost,
        ant,
        shit
    }

    void Awake()
    {
        item = GetComponent<CarryItem>();
        life = GetComponent<LifeShit>();
        item.OnDrop += OnDrop;
        item.OnHurtDrop += OnHurtDrop;
        item.OnPickup += OnPickup;
        item.OnBeforePickup += OnBeforePickup;
        scon = GetComponentInChildren<SCON>();
        hud = gameObject.AddComponent<HUDHead>();
    }
    void Start()
    {
        scon.SetSortingLayers(-10, 1);
    }

    void Update()
    {

        if (item.ONPLAYER)
        {
            OnPlayer();
            // In the "deadland" level, a worn head regains 1 health every frame until it is full.
            if (CurrentLevelCounter.IsLevel("deadland") && !life.ATFULLHEALTH)
            {
                life.Heal(1);
            }
        }
    }

    public void SetSpriteOffset(float y, float x = 0)
    {
        scon.SetSpritePositions(new Vector2(x, y));
    }

    /// <summary>
    /// If the player already wears a head, that head is dropped to make room when ALLOWPICKUP is
    /// set. Otherwise this pickup is blocked and a reload prompt is shown at this head's position.
    /// </summary>
    void OnBeforePickup()
    {
        if (item.player.HASHEAD)
        {
            if (item.player.ALLOWPICKUP)
            {
                item.player.pickedSomethingUp = true;
                item.player.head.item.Drop();
            }
            else
            {
                item.PreventPickup();
                GameControls.ShowInputPromptReload(item.physics.POSITION, false);
            }
        }
    }

    void HitSurface()
    {
        // The bounce sound plays only above a speed of 1.
        if (item.physics.VELOCITY.magnitude > 1)
        {
            item.sfx.HeadBounce();
        }
    }

    void OnPickup()
    {
        if (item.player == null)
            return;

        // This is checked again at pickup: if the player still has a head, the pickup is
        // cancelled.
        if (item.player.HASHEAD)
        {
            item.PreventPickup();
        }
        else
        {
            item.player.GetHead(this);
            item.sfx.HeadPickup(mType);
            item.physics.SetWeight(3f);
            if (mType == HeadType.teddy)
            {
                // Each head type unlocks its own PlayerItemSpawner entry; ghost maps to flamehead,
                // and shit also sets the "poohead" achievement.
                PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.teddyhead, "teddyhead");
            }
            if (mType ==  HeadType.skull)
            {
                PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.skullhead, "skullhead");
            }
            if (mType == HeadType.brick)
            {
                PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.brickhead, "brickhead");
            }
            if (mType == HeadType.gun)
            {
                PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.gunhead, "gunhead");
            }
            if (mType == HeadType.ghost)
            {
                PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.flamehead, "flamehead");
            }
            if (mType == HeadType.ant)
            {
                PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.antface, "antface");
            }
            if (mType == HeadType.shit)
            {
                PlayerItemSpawner.Unlock(ref PlayerItemSpawner.inst.shithead, "shithead");
                SteamHandler.SetAchievement("poohead");
            }
        }
    }

    void OnDrop()
    {
        // The player can be null here, so the sweat effects run only for a carried head. They
        // throw three particles along the head's rotation times 3.5, with random spread of up to
        // 2.
        if (item.player != null)
        {
            item.player.LoseHead();
            Vector2 pos = item.player.POSITION;
            for (int i = 0; i < 3; i++)
            {
                DPrtcls.Spawn(DPrtcls.Type.straightsweat, item.player.POSITION, item.player.scon, scon.ROTATION * 3.5f + Random.insideUnitCircle * 2f);
            }
        }
        item.sfx.HeadDrop(mType);
    }

    void OnHurtDrop()
    {
        item.player.LoseHead();
        // A hurt drop emits a single sweat particle along the head's rotation.
        DPrtcls.Spawn(DPrtcls.Type.sweat, item.player.POSITION, item.player.scon, scon.ROTATION);
        item.sfx.HeadDrop(mType);
    }

    void OnPlayer()
    {
        // The head is drawn two sorting layers above the player's body, keeping it in front.
        scon.SetSortingLayers(item.player.scon.SortingLayer + 2, 1);
        int animframe = item.player.scon.ANIM.curanim.curframe;
        string animname = item.player.scon.ANIMNAME;
        Vector2 newpos = Vector2.zero;
        if (animname == "idle")
        {
            newpos = idlepos;
        }
        else
        if (animname == "walk")
        {
            newpos = walkpos;
        }
        else
        if (animname == "run")
        {
            newpos = runningpos;
        }
        else
        if (animname == "wall")
        {
            newpos = wallpos;
        }
        else
        if (animname == "jump" || animname == "air" || animname == "fall")
        {
            newpos = jumpingpos;
        }
        // The head follows the carrier's rotation at half strength, and at full strength while the
        // gun is firing.
        item.rotationmod = 0.5f;
        if (item.player.gun != null)
        {
            if (item.player.gun.ISSHOOTING)
            {
                item.rotationmod = 1f;
            }
        }
        item.offset = newpos;
    }

    public void SetAnimation(int start)
    {
        // Defines a 6-frame idle animation starting at the given sprite index.
        scon.AddAnimation("idle", start, 6);
    }
    public void SetLife(int amount)
    {
        life.SetHealth(amount);
        // The HUD is reset so it shows the new health amount.
        hud.ResetHUD();
    }
}
