/*
 * A helper that persists across scene loads, follows the player and fetches items. When idle, it
 * hovers at a random offset behind the player, re-rolled every 1–2 s. While the player isn't fully
 * equipped, it scans for a CarryItem that was once on the player but isn't now. GetTarget flies to
 * that item and, once within 0.5, switches off its physics; BringToPlayer then carries it until it
 * is on the player, and DropIt clears the target. The fairy moves to the player on each scene load
 * and destroys itself when the player dies.
 */
using UnityEngine;

public class CarryFairy : MonoBehaviour {

    CarryFairyMovement move;

    CarryItem target;

    SCON scon;

    float idleTimer;


    bool HASTARGET { get { return target != null; } }

    public bool carriesTarget;

    bool CARRIESTARGET { get { return carriesTarget; } }

    Player p { get { return GameControls.player; } }

    Vector2 idlepos;

    void Start()
    {
        move = GetComponent<CarryFairyMovement>();
        scon = GetComponentInChildren<SCON>();

        scon.AddAnimation("idle", 237, 6, true);

        DontDestroyOnLoad(gameObject);

        transform.position = p.POSITION;
    }

    void OnLevelWasLoaded(int level)
    {
        transform.position = p.POSITION;
    }

    void Update()
    {
        if (HASTARGET)
        {
            if(target.ONPLAYER)
            {
                DropIt();
            }
            else
            {
                if (CARRIESTARGET)
                {
                    BringToPlayer();
                }
                else
                {
                    GetTarget();
                }
            }
        }
        else
        {
            idleTimer -= Time.deltaTime;
            if(idleTimer < 0)
            {
                idleTimer = Random.Range(1f, 2f);

                // x is opposite to LOOKDIR; facing right (1) gives x from −2 to −0.5 and y from 1
                // to 2.
                idlepos = new Vector2(-p.plat.LOOKDIR * Random.Range(0.5f, 2f), Random.Range(1f, 2f));

                if (!p.FULLYEQUIPED && !HASTARGET)
                {
                    LookForItems();
                }
            }

            move.MoveTo(p.POSITION + idlepos);

            scon.SetRotationTarget((p.POSITION - move.POSITION).normalized + Vector2.right * move.lookdir, 0.2f);
        }

        dustTimer += Time.deltaTime;

        // Spawns dust at most once per frame, after at least 0.01 s has passed.
        if(dustTimer > 0.01f)
        {
            ParticleBank.SPAWN.FairyDust(scon);
            dustTimer = 0;
        }

        if(GameControls.player.life.DEAD)
        {
            Destroy(gameObject);
        }
    }

    float dustTimer;

    void DropIt()
    {
        carriesTarget = false;
        target = null;
    }

    void BringToPlayer()
    {
        scon.SetRotationTarget(move.MoveTo(p.POSITION), 0.2f);

        target.physics.VELOCITY = Vector2.zero;
        // Physics is deactivated and the item's position is copied from the fairy, so the item
        // rides along with it.
        target.physics.POSITION = move.POSITION;

        if (target.ONPLAYER)
        {
            move.NewOffsetDir();
            DropIt();
        }
    }

    void GetTarget()
    {
        Vector2 r = move.MoveTo(target.POSITION);

        scon.SetRotationTarget(r, 0.2f);

        if (r.magnitude < 0.5f)
        {
            move.NewOffsetDir();
            carriesTarget = true;
            target.physics.Deactivate();
        }
    }

    void LookForItems()
    {
        CarryItem[] items = FindObjectsOfType<CarryItem>();

        for(int i = 0; i < items.Length; i++)
        {
            if(!items[i].ONPLAYER && items[i].BEENONPLAYER)
            {
                move.NewOffsetDir();

                target = items[i];
                break;
            }
        }
    }
}
