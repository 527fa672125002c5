/*
 * Plays player sounds in answer to events from LifeShit, PlatformerBrain and Player, which Start
 * subscribes to after Awake has gathered those components. Jump, landing, double-jump and
 * wall-jump sounds are muted while the gun is firing. Wall jumps in quick succession raise a
 * counter that is passed to the sound.
 */
using UnityEngine;

public class PlayerSoundEffects : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        player = GetComponent<Player>();
        plat = GetComponent<PlatformerBrain>();
        life = GetComponent<LifeShit>();
        sfx = gameObject.AddComponent<SoundEffectsBank>();
    }
    void Start()
    {
        life.OnDeath += OnDeath;
        // Death also plays the hurt sound, because OnHurt is subscribed to OnDeath as well.
        life.OnDeath += OnHurt;
        life.OnHurt += OnHurt;

        plat.OnLanded += OnLanded;
        plat.OnJumped += OnJumped;
        plat.OnDoubleJumped += OnDoubleJump;
        plat.OnWallJumped += OnWallJump;

        player.onHeadPickup += PickedUpHead;
    }

    // Update is called once per frame
    void Update()
    {
        if (jumpindextimer > 0)
        {
            // jumpindextimer is set to 1 and drains at twice real time, so the wall-jump counter
            // resets about 0.5 seconds after the last wall jump.
            jumpindextimer -= Time.deltaTime * 2f;
        }
        else
        {
            jumpindex = 0;
        }
    }

    public void OnGetGun()
    {
        sfx.GunPickup(player.gun.name);
    }

    public void OnHurt()
    {
        sfx.PlayerHurt();
    }

    void PickedUpHead(GameObject head)
    {
    }

    void OnDeath()
    {
        sfx.PlayerDeath();
    }

    void OnJumped()
    {
        if (NOTSHOOTING)
        {
            // The pitch is 1.2 normally, 0.95 while ducking and 1.45 when tall; tall is checked
            // last, so it takes priority.
            float pitch = 1.2f;
            if (player.ISDUCKING)
                pitch = 0.95f;
            if (player.ISTALL)
                pitch = 1.45f;
            sfx.PlayerJump(pitch);
        }
    }
    bool NOTSHOOTING
    {
        get
        {
            return !player.HASGUN || !player.gun.ISSHOOTING;
        }
    }
    void OnLanded()
    {
        if (NOTSHOOTING)
        {
            sfx.PlayerLanded();
        }
    }
    void OnDoubleJump()
    {
        if (NOTSHOOTING)
        {
            sfx.PlayerDoubleJump();
        }
    }
    void OnWallJump()
    {
        jumpindex++;
        if (NOTSHOOTING)
        {
            // The counter still grows past 6, but the sound receives at most 6.
            sfx.PlayerWalljump(Mathf.Min(jumpindex, 6));
        }
        jumpindextimer = 1f;
    }

    int jumpindex = 0;
    float jumpindextimer = 0;

    Player player;
    PlatformerBrain plat;
    SoundEffectsBank sfx;
    LifeShit life;
}
