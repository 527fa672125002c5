/*
 * Builds an eye sprite that starts at zero scale and stays still until BigSkullHead.ONPLAYER is
 * true. A 3-second pause then runs out and calls StemHandler once, after which Sway grows the
 * sprite out from `limb` and wobbles it. While BigSkullHead.SMALL also holds, ChasePlayer waits a
 * random delay, then steers toward the player and calls ReachedPlayer within 3 units. chaseDelay
 * links the two phases: Sway keeps setting the position only while chaseDelay is above zero, so
 * once the chase wait ends, steering takes over. The static playedTreeSound lets only one feather
 * fire the tree's growing sound per chase.
 */
using UnityEngine;

public class TreeFeather : MonoBehaviour {

    public Transform limb;

    /// <summary>
    /// Seconds after BigSkullHead.ONPLAYER before the stem handler is triggered and swaying may
    /// begin.
    /// </summary>
    float pausebeforegrow = 3;
    /// <summary>
    /// Starts at 3 so the sway branch in Update runs before any chase; ChasePlayer replaces it with
    /// a random 3–7 s wait.
    /// </summary>
    float chaseDelay = 3;

    AnimationBrain anim;

    FlickeringColor flicker;

    Player p;

    RanDir randir;

    Vector2 dir;

    float scale;

    float growDelay;

    bool chasing;
    bool reached;

    /// <summary>
    /// Shared by every feather, so only the first one to start flying plays the tree's growing
    /// sound; each Start resets it to false.
    /// </summary>
    static bool playedTreeSound = false;

    SoundEffectsBank sfx;

    DeathTreeBase tree;

    Vector2 vel;

    bool moving;

    float shakesfxdelay;

    bool growing;

    public bool REACHED { get { return reached; } }
    void Start()
    {
        tree = FindObjectOfType<DeathTreeBase>();
        playedTreeSound = false;

        p = GameControls.player;
        anim = gameObject.AddComponent<AnimationBrain>();
        anim.scon.SetupScon("DeathBossEyes", 0, 1, 16, 1, 1);
        anim.scon.AddAnimation("idle", 48, 6, true);
        flicker = anim.CreateFlicker();
        flicker.myColor = FlickeringColor.GameColors.FRIEND;

        randir = gameObject.AddComponent<RanDir>();

        // Starts fully shrunk; Sway's SetScaleTarget later grows it to `scale`.
        anim.scon.SetScaleFully(0, 0);

        dir = Random.insideUnitCircle.normalized;

        scale = Random.Range(0.3f, 0.8f);

        // The integer range gives a sorting order from -2010 to -1971, so overlapping feathers
        // stack in mixed order.
        anim.scon.SetSortingLayers(Random.Range(-2010, -1970), 1);

        growDelay = Random.Range(1f, 4f);

        // About half the feathers get a sound bank, and every sfx call below is null-checked, so
        // the rest stay silent.
        if(Random.Range(0, 100) < 50)
        {
            sfx = gameObject.AddComponent<SoundEffectsBank>();
        }
    }

    void Update()
    {
        if (BigSkullHead.ONPLAYER)
        {
            if (BigSkullHead.SMALL)
            {
                ChasePlayer();
            }

            if (chaseDelay > 0)
            {
                if(pausebeforegrow > 0)
                {
                    pausebeforegrow -= Time.deltaTime;

                    if(pausebeforegrow <= 0)
                    {
                        StemHandler.Activate(1);
                        StemHandler.RewindMusic(1);
                    }
                }
                else
                {
                    Sway();
                }
            }
        }
    }

    void ChasePlayer()
    {
        if (!chasing)
        {
            randir.SetSpeed(30);
            // The chase starts with speed 25 along the current facing, and the Lerp below bends it
            // toward the player.
            vel = anim.scon.rotation.normalized * 25;

            chasing = true;
            chaseDelay = Random.Range(3f, 7f);

            // The shake sound plays at a random moment in the first half of the wait, and only
            // once, when the countdown crosses zero.
            shakesfxdelay = Random.Range(0f, chaseDelay * 0.5f);
        }

        if(shakesfxdelay > 0 && sfx != null)
        {
            shakesfxdelay -= Time.deltaTime;

            if(shakesfxdelay <= 0)
            {
                sfx.TreeFeatherShake();
            }
        }

        if(chaseDelay > 0)
        {
            chaseDelay -= Time.deltaTime;
        }
        else
        {
            // The flight sound and particles play only on the first moving frame.
            if(!moving)
            {
                if(sfx != null) sfx.TreeFeatherFly();

                if(Random.Range(0, 100) < 50) DPrtcls.Spawn(DPrtcls.Type.blood, transform.position, anim.scon);

                if (Random.Range(0, 100) < 50) DPrtcls.Spawn(DPrtcls.Type.deathskull, transform.position, GameControls.player.head.scon);

                if (tree != null && !playedTreeSound)
                {
                    tree.sfx.TreeFeathersStartGrowing();
                    playedTreeSound = true;
                }
            }
            moving = true;

            Vector2 pos = transform.position;

            Vector2 vel2 = GameControls.player.POSITION - pos;


            // Blends toward 12 units/s aimed at the player. At 60 fps the factor is 2/60 ≈ 0.033,
            // so about 3% of the gap closes each frame and the path curves smoothly.
            vel = Vector2.Lerp(vel, vel2.normalized * 12, 2 * Time.deltaTime);

            pos += vel * Time.deltaTime;

            transform.position = pos;

            anim.scon.SetRotationTarget(vel, 0.2f);

            // Called on every frame within range; `reached` inside ReachedPlayer limits its
            // effects to the first call.
            if(vel2.magnitude < 3f)
            {
                ReachedPlayer();
            }
        }
    }

    void ReachedPlayer()
    {
        if(!reached)
        {
            Vector2 pos = transform.position;
            // The loop runs once, spawning one blood splat and one skull.
            for (int i = 0; i < 1; i++)
            {
                Vector2 offset = Vector2.up * Random.Range(1f, 2f) + Random.insideUnitCircle * 0.5f;
                // The splat colour is based on ColorSchemeManager.BULLET, shifted by a random
                // amount of up to ±0.05.
                DPrtcls.Spawn(DPrtcls.Type.backgroundblood, pos + offset.normalized * 0.5f, COLBOT.GENCOLOR(ColorSchemeManager.BULLET + Random.Range(-0.05f, 0.05f), 0.7f, 1f, 1f), offset);

                DPrtcls.Spawn(DPrtcls.Type.deathskull, GameControls.player.POSITION + Random.insideUnitCircle * 2, GameControls.player.head.scon);
            }

            if (GameControls.player.HASHEAD)
                GameControls.player.head.item.Rumble(Random.Range(0.05f, 0.15f), Random.Range(0.15f, 0.25f));
        }
        reached = true;
    }

    void Sway()
    {
        if(growDelay > 0)
        {
            growDelay -= Time.deltaTime;
        }
        else
        {
            if (!growing)
            {
                if (sfx != null) sfx.TreeFeatherGrow();
            }
            growing = true;

            // The sprite is placed `scale` units back from the limb along dir, plus a random
            // wobble. Example: scale 0.5, dir (1,0) and randir.DIR (0,1) give limb − (0.5,0) +
            // (0,0.15).
            Vector2 pos = limb.transform.position;

            pos -= dir * scale;

            pos += randir.DIR * 0.3f * scale;

            Vector2 head = dir + randir.DIR * 0.3f;

            anim.scon.SetRotationTarget(head, 0.2f);

            transform.position = pos;

            anim.scon.SetScaleTarget(scale, scale, -1f);
        }
    }
}
