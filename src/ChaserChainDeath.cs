/*
 * Gives a chain segment a delayed death. OnDeath marks the segment dead only once, darkens its
 * color and records a scale 25% larger. Update counts down index × 0.1 seconds, so segments burst
 * one after another along the chain.
 */
using UnityEngine;

public class ChaserChainDeath : MonoBehaviour
{
    AnimationBrain anim;
    public int index = 0;
    private float delay = 0;
    private bool dead;
    private Vector2 bloated;
    private void Start()
    {
        anim = GetComponentInChildren<AnimationBrain>();
    }
    void Update()
    {
        if (dead)
        {
            delay -= Time.deltaTime;
            Vector2 pos = transform.position;
            // Particles spawn 0.7 units back along the segment's facing.
            pos -= anim.scon.rotation.normalized * 0.7f;
            // The segment swells toward the bloated scale during the last 0.1 s before it bursts.
            if (delay < 0.1f)
            {
                anim.scon.SetScaleTarget(bloated.x, bloated.y, 0.25f);
            }
            if (delay < 0)
            {
                // Particles spawn only when the segment is on screen, but the segment is destroyed
                // either way.
                if (CAM.ONSCREEN(transform.position, Vector2.one * -2))
                {

                    Vector2 dir = anim.scon.rotation.normalized;
                    for (int i = 0; i < 3; i++)
                    {
                        DPrtcls.Spawn(DPrtcls.Type.blood, pos, anim.scon, dir + rand(0.75f));
                        DPrtcls.Spawn(DPrtcls.Type.sweat, pos, anim.scon, dir + rand(0.75f));
                        DPrtcls.Spawn(DPrtcls.Type.smallexplosion, pos + Random.insideUnitCircle * 0.75f, anim.scon);
                    }
                    DPrtcls.Spawn(DPrtcls.Type.bigexplosion, pos + Random.insideUnitCircle * 0.5f, anim.scon);
                    DPrtcls.Spawn(DPrtcls.Type.flare, pos, anim.scon, Vector2.down * 2);
                }
                Destroy(gameObject);
            }
        }
    }
    private Vector2 rand(float m)
    {
        return Random.insideUnitCircle * m;
    }
    public void OnDeath()
    {
        if (!dead)
        {
            dead = true;
            // For example, index 5 bursts 0.5 s after death, and index 0 bursts on the first dead
            // frame.
            delay = index * 0.1f;
            Color c = anim.scon.GetColor(0) * 0.8f;
            c.a = 1;
            anim.scon.SetColors(c, -1);
            bloated = anim.scon.GetScale(0);
            bloated *= 1.25f;

        }
    }
}
