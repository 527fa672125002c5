/*
 * Spent casing that adds its own physics, sound and flicker components in Awake and configures
 * them in Start. It plays a bounce sound only on surface hits faster than 3 units per second.
 */
using UnityEngine;

public class BulletShell : MonoBehaviour
{
    SCON scon;
    PhysicsObject phys;
    SoundEffectsBank sfx;
    FlickeringColor flicker;

    private void Awake()
    {
        phys = gameObject.AddComponent<PhysicsObject>();
        sfx = gameObject.AddComponent<SoundEffectsBank>();
        flicker = gameObject.AddComponent<FlickeringColor>();
    }

    private void Start()
    {
        scon = GetComponentInChildren<SCON>();
        phys.SetRadius(0.05f);
        phys.setAirRotation = true;
        flicker.myColor = FlickeringColor.GameColors.BULLET;
        flicker.sat = flicker.exp = 0.4f;
        phys.Activate();
        phys.OnHitSurface += Bounce;
    }

    private void Bounce()
    {
        if (phys.VELOCITY.magnitude > 3)
        {
            sfx.BulletShellBounce();
        }
    }

    public void SetDir(float dir)
    {
        // Launch velocity is (-6 * dir, 8) randomized by up to 2 units, so dir = 1 throws it up
        // and to the left.
        phys.VELOCITY = UnityEngine.Random.insideUnitCircle * 2 + new Vector2(-6 * dir, 8);
    }
}
