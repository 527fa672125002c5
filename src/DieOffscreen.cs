/*
 * Reacts when an object falls more than two units below the level floor. Unless the scene is
 * hidden, the check runs each frame and then destroys the object, hurts it, or, when
 * teleportToSafety is set, moves the player back above the last surface it landed on. Landing
 * events from PhysicsObject or PlatformerBrain keep that safe position current, and the player's
 * death event also calls the teleport.
 */
using UnityEngine;
public class DieOffscreen : MonoBehaviour
{
    #region Fields
    public bool getHurt = true;
    public bool controlCamera;
    public bool teleportToSafety;
    LevelChunks lc;
    LifeShit life;
    PhysicsObject phys;
    PlatformerBrain plat;
    /// <summary>
    /// Surface position plus its normal, so the player reappears one normal-length above the ground
    /// instead of inside it.
    /// </summary>
    Vector2 lastGroundPos;
    #endregion
    void Start()
    {
        lc = FindObjectOfType<LevelChunks>();
        life = GetComponent<LifeShit>();
        phys = GetComponent<PhysicsObject>();
        plat = GetComponent<PlatformerBrain>();
        if (phys != null)
            phys.OnGrounded += GetGround;
        if (plat != null)
            plat.OnLanded += GetGround;
        GameControls.player.life.OnDeath += Teleport;
    }
    void Update()
    {
        if (SceneTransition.GAMEHIDING)
            return;
        Vector2 pos = transform.position;
        // With levelfloor at 0, the trigger is any y below -2.
        if (pos.y < -2 + LevelSettings.SETTINGS.levelfloor)
        {
            KILLLLMEEEE();
        }
    }
    private void KILLLLMEEEE()
    {
        // Objects that can't be hurt, or that have no LifeShit, are destroyed; objects that are
        // already dead are left alone.
        if (getHurt && life != null)
        {
            if (!life.DEAD)
            {
                if (teleportToSafety)
                {
                    Teleport();
                }
                else
                {
                    life.Hurt(Random.insideUnitCircle);
                }
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
    #region Teleporting
    void GetGround()
    {
        if (phys != null)
        {
            lastGroundPos = phys.LATESTSURFACE.transform.position;
            lastGroundPos += phys.LATESTSURFACE.surfacenormal;
        }
        // When both components exist, the PlatformerBrain surface overwrites the PhysicsObject
        // one.
        if (plat != null)
        {
            lastGroundPos = plat.lastSurface.transform.position;
            lastGroundPos += plat.lastSurface.surfacenormal;
        }
    }
    public void Teleport()
    {
        if (!teleportToSafety)
            return;
        Player p = GameControls.player;
        // This also runs from the player's OnDeath, so a dead player is revived and moved only
        // when a debug mode is on.
        if (!p.life.DEAD || DebugControls.buddhaMode || DebugControls.debugGodMode)
        {
            p.scon.flicker.myColor = FlickeringColor.GameColors.FRIEND;
            p.scon.flicker.exp = 1;
            p.scon.flicker.sat = 0.7f;
            p.scon.flicker.alpha = 1;
            p.WASGROUNDED = false;
            p.plat.grounded = p.plat.GROUNDED = false;
            p.life.ComeBackToLife(1);
            p.POSITION = lastGroundPos;
            p.plat.VELOCITY = Vector2.zero;
            p.plat.circ.gameObject.SetActive(true);
        }
    }
    #endregion
}
