/*
 * Picks the death boss head's facial animation from its attack state. A new animation loads only
 * when the state changes or a stun begins.
 */
using UnityEngine;

public class DeathBossAnimations : MonoBehaviour
{

    private DeathBossHead head;
    private DeathBossHealth life;
    private DeathBossHeadAttacks.BossState mem;
    private bool wasstunned;
    void Start()
    {
        head = GetComponent<DeathBossHead>();
        life = GetComponent<DeathBossHealth>();

    }

    /// <summary>
    /// Entering a stun shows the surprised face and sets mem to beforeSweep. After the stun, any
    /// state other than beforeSweep reloads a face, while returning straight to beforeSweep keeps
    /// the surprised one.
    /// </summary>
    public void UpdateStatus(DeathBossHeadAttacks.BossState state)
    {
        if (!life.STUNNED)
        {
            wasstunned = false;
        }
        if (life.STUNNED)
        {
            if (!wasstunned)
            {
                head.LoadAnim("surprised");
                wasstunned = true;
                mem = DeathBossHeadAttacks.BossState.beforeSweep;
            }
        }
        else
        {
            if (mem != state)
            {
                if (state == DeathBossHeadAttacks.BossState.idle)
                {
                    // The idle face depends on whether the player is wrecked at the moment idle
                    // begins.
                    if (GameControls.player.WRECKED)
                    {
                        head.LoadAnim("happy");
                    }
                    else
                    {
                        head.LoadAnim("idle");
                    }
                }
                else
                {
                    // States with no entry here keep the previous face, though mem still records
                    // them.
                    if(state == DeathBossHeadAttacks.BossState.beforeCrush)
                    {
                        head.LoadAnim("angry");
                    }
                    if(state == DeathBossHeadAttacks.BossState.beforeSplat)
                    {
                        head.LoadAnim("annoyed");
                    }
                    if (state == DeathBossHeadAttacks.BossState.beforeSweep)
                    {
                        head.LoadAnim("sneaky");
                    }

                }
            }
            mem = state;
        }

    }
}
