/*
 * Moves one animated sprite at a fixed velocity and removes it either when its animation reaches
 * its last frame or when its lifetime cooldown runs out. It can optionally shrink and slow down
 * over that lifetime. The setters are chained right after creation, as ParticleBank does, and
 * because SetTime and DieOnLastFrame each choose the ending mode, whichever is called later wins.
 * A pooled particle is deactivated instead of destroyed, and ComeAlive clears its flags and
 * lifetime for reuse.
 */
using UnityEngine;
using System;

public class Particle : MonoBehaviour
{
    public bool pooled = false;
    public SCON owner = null;
    public SCON scon;
    public Cooldown lifetime;
    Vector2 velocity;
    Vector2 shake;
    Vector2 scalebase;
    string particletype;
    bool dieonlastframe = false;
    bool shaking = false;
    bool scalewithlife = false;
    bool stopwithlife = false;
    float stoppingSpeed;
    void Awake()
    {
        this.gameObject.AddComponent<AnimationBrain>();
        scon = this.GetComponentInChildren<SCON>();
        // The starting sort order is a random value from -249 to -150. SetSortingOrder replaces
        // it.
        scon.SetSortingLayers(-UnityEngine.Random.Range(150, 250), 1);
        lifetime = new Cooldown(5, false);
    }
    void Update()
    {
        Vector2 p = transform.position;
        p += velocity * Time.deltaTime;
        transform.position = p;
        if (shaking)
        {
            // The jitter radius and the rotation spread are both 30 times the frame time, about
            // 0.5 at 60 fps, around a base rotation of pi/2.
            scon.SetSpritePositions(UnityEngine.Random.insideUnitCircle * 30 * Time.deltaTime);
            float shake = 30 * Time.deltaTime;
            scon.SetRotation(UnityEngine.Random.Range(-shake, shake) + Mathf.PI / 2);
        }
        // In last-frame mode the lifetime is never counted, so only the animation ends the
        // particle.
        if (dieonlastframe && scon.ONLASTFRAME)
        {
            KillParticle();
        }

        if (!dieonlastframe)
        {
            if (lifetime.DONE)
            {
                KillParticle();
            }
            else
            {
                lifetime.Count();
                if (scalewithlife)
                {
                    // amt stays at 1 while lifetime.VAL is at most 0.75, then falls linearly to 0
                    // as VAL reaches 1. For example, VAL 0.9 gives 0.4. scalebase comes from the
                    // latest SetScale or RandomTurn.
                    float amt = Mathf.Min((1 - lifetime.VAL) * 4, 1);
                    scon.SetScaleTarget(scalebase.x * amt, scalebase.y * amt);
                    scon.SetScale(scalebase.x * amt, scalebase.y * amt);
                }
                if (stopwithlife)
                {
                    // A negative stoppingSpeed ties the braking fraction to lifetime.VAL, so
                    // braking grows with it. Otherwise the rate is fixed: 6 at 60 fps removes a
                    // tenth of the remaining velocity each frame.
                    if (stoppingSpeed < 0)
                    {
                        velocity = Vector2.Lerp(velocity, Vector2.zero, lifetime.VAL * Time.deltaTime * 60);
                    }
                    else
                    {
                        velocity = Vector2.Lerp(velocity, Vector2.zero, stoppingSpeed * Time.deltaTime);
                    }
                }
            }
        }
    }
    public void KillParticle()
    {
        if (pooled)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            Destroy(this.gameObject);
        }

    }
    public void ComeAlive()
    {
        dieonlastframe = shaking = scalewithlife = stopwithlife = false;
        lifetime.Reset();
    }
    public void ScatterPosition(float amount)
    {
        Vector2 pos = transform.position;
        pos += UnityEngine.Random.insideUnitCircle * amount;
        transform.position = pos;
    }
    public void RandomizeRotation()
    {
        float rot = UnityEngine.Random.Range(0, 360);
        this.scon.SetRotation(rot);
        this.scon.SetRotationTarget(rot);
    }
    public void MovePosition(Vector2 offset)
    {
        transform.position += new Vector3(offset.x, offset.y, 0);
    }
    public void SetVelocity(Vector2 vel)
    {
        scon.SetRotation(vel);
        scon.SetRotationTarget(vel);
        velocity = vel;
    }
    public void SetScale(float w, float h, float variation)
    {
        // Variation here is relative. For example, w 1 with variation 0.1 gives 0.95 to 1.05, and
        // a negative w keeps its sign, which mirrors the sprite.
        float x = w + UnityEngine.Random.Range(-variation, variation) * 0.5f * w;
        float y = h + UnityEngine.Random.Range(-variation, variation) * 0.5f * h;

        scon.SetScale(x, y);
        scon.SetScaleTarget(x, y);
        scalebase = new Vector2(x, y);
    }
    public void SetSortingOrder(int sortingorder)
    {
        scon.SetSortingLayers(sortingorder, 1);
    }
    public void SetScale(float scale, float variation)
    {
        // Variation here is absolute: 0.5 with variation 0.3 gives 0.35 to 0.65.
        scale += UnityEngine.Random.Range(-variation, variation) * 0.5f;
        scon.SetScale(scale, scale);
        scon.SetScaleTarget(scale, scale);
        scalebase = new Vector2(scale, scale);
    }
    public void SetColor(Color color, float backgroundblend = 0)
    {
        scon.SetColors(GameControls.god.BlendWithBackground(color, backgroundblend, 1));
    }
    public void DieOnLastFrame()
    {
        dieonlastframe = true;
    }
    public void Shake()
    {
        shaking = true;
    }
    public void SetTime(float length)
    {
        dieonlastframe = false;
        lifetime = new Cooldown(length, false);
    }
    public void ScaleWithLife()
    {
        scalewithlife = true;
    }
    public void StopWithLife(float stoppingSpeed = -1f)
    {
        stopwithlife = true;
        this.stoppingSpeed = stoppingSpeed;
    }
    public void RandomTurn()
    {
        float scalex = scon.Scale.x;
        int m = 1;
        // Even odds of mirroring x. The y scale is set to the current x scale.
        if(UnityEngine.Random.Range(0, 100) < 50)
        {
            m *= -1;
        }
        scon.SetScale(scalex * m, scalex);
        scon.SetScaleTarget(scalex * m, scalex);
        scalebase = new Vector2(scalex * m, scalex);
    }
}
