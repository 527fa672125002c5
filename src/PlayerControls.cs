/*
 * Reads input through Rewired and turns it into movement, jumps, ducking, item drops and talk
 * prompts for the Player on the same GameObject. Update handles button presses and the WRECKED
 * state, and it sets the jump flag and jumptimer. FixedUpdate then passes the stick x value and
 * that flag to PlatformerBrain.Move and counts down the double-jump delay. The static helpers wrap
 * Rewired player 0 and return neutral values whenever Rewired is not ready, so other classes can
 * poll input freely. All handling stops while allowInput is false, the scene is not visible, or
 * DebugControls.controllingSally is set.
 */
using System;
using UnityEngine;
using Rewired;

public class PlayerControls : MonoBehaviour
{

    public static PlayerControls instance;

    public static bool allowInput = true;

    /// <summary>
    /// Rewired player 0, or null until ReInput reports ready and has a player list.
    /// </summary>
    static Rewired.Player rewire
    {
        get
        {
            if (!ReInput.isReady)
                return null;
            if (ReInput.players == null)
                return null;
            return ReInput.players.GetPlayer(0);
        }
    }

    void Awake ()
    {
        // Resetting the static flag in every Awake keeps a false value from carrying over from an
        // earlier instance.
        allowInput = true;
    }

    // Use this for initialization
    void Start()
    {
        instance = this;
        player = GetComponent<Player>();
        plat = GetComponent<PlatformerBrain>();
        sfx = GetComponent<SoundEffectsBank>();
        // -1 means no double jump is pending; FixedUpdate only counts it down while it is 0 or
        // above.
        jumptimer = -1;
    }

    // Update is called once per frame
    void Update()
    {

        if (!allowInput)
            return;

        if (!SceneTransition.GAMEVISIBLE)
            return;

        if (DebugControls.controllingSally)
            return;

        // While WRECKED, jumping is cancelled. If canGetUp is set, the player stands up after
        // wreckedTimer passes 3 seconds, or earlier by pressing jump after being grounded.
        if (player.WRECKED)
        {
            jump = false;
            jumptimer = -1;
            if (!player.life.DEAD)
            {
                if (canGetUp)
                {
                    if (wreckedTimer > 3f || (player.WASGROUNDED && JumpOnDown()))
                    {
                        player.OnYourFeet();
                    }
                }

                if (player.plat.GROUNDED)
                {
                    float xinput = StickInput().x;
                    // A firm push to either side while grounded calls AirJump with 0.7; the second
                    // argument is true only when the player is not moving upward.
                    if (xinput > 0.5f) player.plat.AirJump(0.7f, player.plat.VELOCITY.y < 0.00001f);
                    if (xinput < -0.5f) player.plat.AirJump(0.7f, player.plat.VELOCITY.y < 0.00001f);
                    Ducking();
                }
                else
                {
                    float newx = StickInput().x * plat.movespeed;
                    // In the air, horizontal velocity eases toward stick x times movespeed at a
                    // rate of 3 per second.
                    plat.VELOCITY = Vector2.Lerp(plat.VELOCITY, new Vector2(newx, plat.VELOCITY.y), 3f * Time.deltaTime);
                }

                if (!GameControls.CINEMATIC && player.WASGROUNDED)
                {
                    HandleBlobSweat();
                    // With a brick head the timer runs six times faster, so the 3-second limit
                    // arrives after about half a second.
                    wreckedTimer += Time.deltaTime * (GameControls.player.HASBRICKHEAD ? 6f : 1f);
                }
            }

        }
        else
        {
            // Both are cleared on standing, so the next wreck counts from zero and its sweat
            // bursts start over.
            wreckedTimer = 0;
            wtupdatecount = 0;
            if (GameControls.CONTROLLABLE)
            {
                // Dropping and Talking both react to Reload, so a frame that drops an item skips
                // Talking.
                bool dropping = Dropping();
                if (!dropping) Talking();

                Jumping();
                Ducking();

                float yvelhalt = 0.5f;

                if (!plat.GROUNDED)
                {
                    // Holding down in the air eases any upward speed above 0.5 toward 0.5, which
                    // cuts the rise short. Holding up eases it toward 1.25 times itself, which
                    // stretches the rise.
                    if (StickInput().y < -0.3f)
                    {
                        if (plat.VELOCITY.y > yvelhalt) plat.VELOCITY = Vector2.Lerp(plat.VELOCITY, new Vector2(plat.VELOCITY.x, yvelhalt), 6f * Time.deltaTime);
                    }
                }

                if (!plat.GROUNDED)
                {
                    if (StickInput().y > 0.3f)
                    {
                        if (plat.VELOCITY.y > yvelhalt) plat.VELOCITY = Vector2.Lerp(plat.VELOCITY, new Vector2(plat.VELOCITY.x, plat.VELOCITY.y * 1.25f), 6f * Time.deltaTime);
                    }
                }

                BackpackUse();
            }
        }
    }

    void FixedUpdate()
    {
        if (!allowInput)
            return;

        if (DebugControls.controllingSally)
            return;

        if (!SceneTransition.GAMEVISIBLE)
            return;

        if (GameControls.CONTROLLABLE)
        {
            // StickInput(true) returns zero whenever the game is not controllable.
            float xin = StickInput(true).x;
            plat.Move(xin, jump);
            // The flag is consumed by a single Move call, so a jump set in Update fires once.
            jump = false;
            // During the double-jump delay, each physics step scales x velocity by airvelmodX
            // (0.9) and scales falling speed by airvelmod (0.5), while rising speed is left
            // unchanged. When the delay runs out, jump is set so the next Move performs the double
            // jump.
            if (jumptimer >= 0)
            {
                jumptimer -= Time.deltaTime;
                float ymod = airvelmod;
                if (plat.VELOCITY.y > 0)
                    ymod = 1;
                plat.VELOCITY = new Vector2(plat.VELOCITY.x * airvelmodX, plat.VELOCITY.y * ymod);
                if (jumptimer <= 0)
                    jump = true;
            }

        }

    }

    void HandleBlobSweat()
    {
        bool forcefx = false;
        // Each time the rounded seconds of wreckedTimer go up, a burst of new_wt sweat particles
        // is spawned. With new_wt 2 the angles are -1.5 and -0.5, halved to -0.75 and -0.25
        // radians, and mirrored by LOOKDIR; the sound plays once per particle.
        int new_wt = Mathf.RoundToInt(wreckedTimer);
        if (new_wt > wtupdatecount)
        {
            forcefx = true;
            wtupdatecount = new_wt;
        }

        if (forcefx)
        {
            for (int i = 0; i < new_wt; i++)
            {
                Vector2 spd = Vector2.zero;
                float angle = i - 1.5f;

                spd += new Vector2(Mathf.Sin(angle * 0.5f) * plat.LOOKDIR, Mathf.Cos(angle * 0.5f));

                DPrtcls.Spawn(DPrtcls.Type.blobsweat, transform.position, player.scon, spd);
                sfx.PlayerBlobSweat(new_wt);
            }

        }
    }

    void BackpackUse()
    {
        if (CANRELOAD)
        {
            if (ReloadOnDown())
            {
                player.backpack.GetUsed();
            }
        }
        else
        {

        }
    }

    /// <summary>
    /// Grounded or on a wall, jump is set directly. In the air with CANDOUBLEJUMP and no pending
    /// delay, a jumpdelay countdown starts instead; it is halved without a backpack (0.1 becomes
    /// 0.05), and FixedUpdate fires the jump when it ends. While the countdown runs, the player is
    /// squashed and shown in the idle animation.
    /// </summary>
    void Jumping()
    {
        player.notWrecked = false;

        plat.canmove = true;

        if (!jump && JumpOnDown())
        {
            if (plat.GROUNDED || plat.ONWALL)
            {
                jump = true;
            }
            else
            if (plat.CANDOUBLEJUMP)
            {
                if (jumptimer <= 0)
                {
                    if (!player.HASGUN || !player.gun.ISSHOOTING)
                        sfx.PlayerDoubleJumpStart();
                    jumptimer = jumpdelay;
                    if (!player.HASBACKPACK)
                        jumptimer *= 0.5f;

                    ParticleBank.SPAWN.DoubleJumpEffect(player, jumpdelay);
                }
            }
        }

        if (jumptimer > 0)
        {
            player.scon.SetScale(1.3f * plat.LOOKDIR, 0.8f);
            player.scon.LoadAnimation("idle");
        }
    }

    /// <summary>
    /// Skipped in levels whose name contains "Sally". When reloading isn't possible, Reload makes
    /// the player ask about a missing backpack first, then, on the ground, a missing head, and
    /// otherwise shows a happy bubble.
    /// </summary>
    void Talking()
    {
        if (CurrentLevelCounter.LevelContains("Sally"))
            return;
        if (!CANRELOAD)
        {
            if (ReloadOnDown() && !GameControls.ReloadPromptIsShown())
            {
                if (!player.HASBACKPACK)
                    player.AskAboutBackpack();
                else
                if (player.plat.GROUNDED)
                {
                    if (!player.HASHEAD)
                        player.AskAboutHead();
                    else
                        ParticleBank.SPAWN.SpeechBubble(player.scon, SpeechSubjectBubble.SpeechBubbleType.happy);
                }
                sfx.PlayerTalk(1f);
            }
        }

        if (ShootPressed())
        {
            // talkedAboutGun limits the gun remark to once per Shoot hold; releasing Shoot clears
            // it.
            if (!talkedAboutGun)
            {
                if (!player.HASGUN)
                {
                    player.AskAboutGun();
                    talkedAboutGun = true;
                }

                if (player.HASGUN && player.gun.OUTOFAMMO)
                {
                    ParticleBank.SPAWN.SpeechBubble(player.scon, SpeechSubjectBubble.SpeechBubbleType.ammo);
                    talkedAboutGun = true;
                    sfx.PlayerTalk(1f);
                }

            }
        }
        else
        {
            talkedAboutGun = false;
        }
    }

    /// <summary>
    /// Reload while ducking drops one carried item, chosen in the order gun, head, backpack, and
    /// returns true if any was carried. While the gun is firing, nothing is dropped and the method
    /// returns false.
    /// </summary>
    bool Dropping()
    {

        bool drop = false;

        if (player.ISDUCKING)
        {
            if (ReloadOnDown())
            {

                if (player.HASGUN && player.gun.ISSHOOTING)
                {
                    return false;
                }
                else
                if (player.HASGUN || player.HASHEAD || player.HASBACKPACK)
                {
                    drop = true;
                }

                if (player.HASGUN)
                {
                    player.gun.item.Drop();
                    sfx.ThrowStuff();
                }
                else
                if (player.HASHEAD)
                {
                    player.head.item.Drop(false, 1f);
                }
                else
                if (player.HASBACKPACK)
                {
                    player.backpack.item.Drop();
                }
            }
        }

        return drop;
    }
    public float jumpdelay = 0.1f;
    public float airvelmod = 0.5f;
    public float airvelmodX = 0.9f;

    public float wreckedTimer = 0;

    bool jump;
    float jumptimer;
    int wtupdatecount;

    /// <summary>
    /// Reload works only when standing, with a usable backpack, outside cinematics and Sally
    /// levels, and while no reload prompt is shown.
    /// </summary>
    bool CANRELOAD
    {
        get
        {
            return !player.ISDUCKING && player.HASBACKPACK && player.backpack.CANUSE && !GameControls.CINEMATIC && !CurrentLevelCounter.LevelContains("Sally") && !GameControls.ReloadPromptIsShown();
        }
    }
    /// <summary>
    /// True when the player is ducking now but was not at the previous Ducking call.
    /// </summary>
    bool JUSTDUCKED
    {
        get
        {
            return !wasducking && player.ISDUCKING;
        }
    }

    bool wasducking = false;
    void Ducking()
    {
        // The state is captured before Duck changes it, so the crouch and stretch sounds play only
        // on the frame the player enters that state.
        wasducking = player.ISDUCKING;
        bool wastall = player.ISTALL;
        float stickdir = StickInput().y;
        player.Duck(stickdir);

        if (wastall || wasducking)
        {
            if (!player.ISSTRECHING)
                sfx.PlayerDuckNormal();
        }

        if (!wasducking && player.ISDUCKING)
        {
            sfx.PlayerDuckCrouch();
        }

        if (!wastall && player.ISTALL)
        {
            sfx.PlayerDuckStretch();
        }
    }

    bool talkedAboutGun;

    public bool canGetUp = true;

    SoundEffectsBank sfx;
    Player player;
    PlatformerBrain plat;

    static bool NoRewire
    {
        get
        {
            return rewire == null;
        }
    }
    public static bool AnyKey ()
    {
        if (NoRewire)
            return false;

        // True when either stick axis is beyond 0.7, or on a fresh Jump or Shoot press.
        if (Mathf.Abs(rewire.GetAxis("Horizontal")) > 0.7f ||
            Mathf.Abs(rewire.GetAxis("Vertical")) > 0.7f ||
            rewire.GetButtonDown("Jump") ||
            rewire.GetButtonDown("Shoot"))
        {
            return true;
        }

        return false;
    }
    public static Vector2 StickInput(bool requirePlayerControllable = false)
    {

        if (NoRewire)
            return Vector2.zero;

        if (!GameControls.CONTROLLABLE && requirePlayerControllable)
            return Vector2.zero;

        // Each axis is zeroed on its own, not by vector length: (0.2, -0.8) becomes (0, -0.8).
        float deadzone = 0.3f;
        Vector2 vec = new Vector2(rewire.GetAxis("Horizontal"), rewire.GetAxis("Vertical"));

        if (Mathf.Abs(vec.x) < deadzone)
            vec.x = 0;
        if (Mathf.Abs(vec.y) < deadzone)
            vec.y = 0;

        return vec;
    }

    public static bool ShootOnDown(bool requirePlayerControllable = true)
    {
        if (NoRewire)
            return false;

        if (!GameControls.CONTROLLABLE && requirePlayerControllable)
            return false;
        return rewire.GetButtonDown("Shoot");
    }
    public static bool ShootPressed(bool requirePlayerControllable = true)
    {

        if (NoRewire)
            return false;

        if (!GameControls.CONTROLLABLE && requirePlayerControllable)
            return false;
        return rewire.GetButton("Shoot");
    }
    public static bool PauseOnDown()
    {
        if (NoRewire)
            return false;
        return rewire.GetButtonDown("Cancel");
    }
    public static bool Jump()
    {
        if (NoRewire)
            return false;
        return rewire.GetButton("Jump");
    }
    public static bool JumpOnDown()
    {
        if (NoRewire)
            return false;
        return rewire.GetButtonDown("Jump");
    }
    public static bool ReloadOnDown(bool force = false)
    {
        if (NoRewire)
            return false;
        // Reload presses are ignored while paused unless force is true.
        return (!GameControls.PAUSED || force) && rewire.GetButtonDown("Reload");
    }
    public static bool Confirm()
    {
        if (NoRewire)
            return false;
        return rewire.GetButton("Confirm");
    }
    public static bool ConfirmOnDown()
    {
        if (NoRewire)
            return false;
        return rewire.GetButtonDown("Confirm");
    }
    public static bool Cancel()
    {
        if (NoRewire)
            return false;
        return rewire.GetButton("Cancel");
    }
    public static bool CancelOnDown()
    {
        if (NoRewire)
            return false;
        return rewire.GetButtonDown("Cancel");
    }

    public void SetIndex (int index)
    {
        // Each index shifts the flicker hue by 0.15, so index 2 gives 0.3.
        GetComponent<FlickeringColor>().hueoffset = index * 0.15f;
    }
}
