/*
 * Controls a platform that vanishes shortly after being stepped on and reappears later. Update
 * runs a three-state cycle: idle bobbing, stepped (shaking until hide), and hidden (tilted and
 * faded until it reappears). A separate collider component reports contacts through OnCollision
 * and OnTrigger, and it reads the public hidden flag to switch its solid collider off.
 */
using UnityEngine;

public class FakePlatform : MonoBehaviour
{

    SCON scon;
    FlickerFader fade;

    float hidetimer;
    float showtimer;
    float shaketimer;

    float sine;

    public bool hidden;
    bool steppedon;

    Vector2 startpos;

    SoundEffectsBank sfx;

    void Awake()
    {
        scon = GetComponentInChildren<SCON>();
        fade = GetComponent<FlickerFader>();
        sfx = GetComponent<SoundEffectsBank>();
        if (sfx == null)
            sfx = gameObject.AddComponent<SoundEffectsBank>();
        // The frame numbers index the sprite sheet loaded in SCON. Each animation is 6 frames
        // long.
        scon.AddAnimation("stepped", 42, 6);
        scon.AddAnimation("hidden", 36, 6);
        scon.AddAnimation("idle", 30, 6);
        startpos = transform.position;
        // A random phase far in the negative keeps platforms from bobbing in step with each other.
        sine = Random.Range(-9999f, -8888f);
    }

    void Update()
    {
        float hideAfter = 0.5f;
        float showAfter = 2.5f;

        if (steppedon)
        {
            hidetimer += Time.deltaTime;
            // Hides 0.5 s after the first contact.
            if (hidetimer > hideAfter)
                Hide();

            shaketimer += Time.deltaTime;
            // Every 0.05 s the sprites jump to a new random offset of up to 0.04 units, which
            // makes the platform shake.
            if (shaketimer > 0.05f)
            {
                scon.SetSpritePositions(Random.insideUnitCircle * 0.04f);
                shaketimer = 0f;
            }
        }
        if (hidden)
        {
            scon.SetRotationTarget(Mathf.PI / 2f, 0.2f);

            showtimer += Time.deltaTime;
            // Reappears once 2.5 s pass with no new contact. OnCollision and OnTrigger reset this
            // timer.
            if (showtimer > showAfter)
                ShowUp();

        }
        if (!steppedon && !hidden)
        {
            sine += Time.deltaTime;
            // Bobs within 0.25 units of startpos, on x and y frequencies that differ, and tilts up
            // to ±5 degrees in step with the x motion.
            Vector2 postarg = startpos + new Vector2(Mathf.Sin(sine * 0.5125124f), Mathf.Cos(sine * 0.3124f)) * 0.25f;
            float sinerot = Mathf.Sin(sine * 0.5125124f) * 5f;
            transform.rotation = Quaternion.Euler(0f, 0f, sinerot);
            scon.SetRotationTarget(sinerot * Mathf.Deg2Rad + Mathf.PI / 2f, 0.2f);
            transform.position = postarg;

        }
    }

    /// <summary>
    /// Clears steppedon, which stops the shake and the hide timer until the next contact.
    /// </summary>
    void Hide()
    {
        showtimer = 0f;
        hidden = true;
        steppedon = false;
        fade.FadeTo(0.9f);
        if (scon != null)
        {
            scon.FLICKER.UpdateColors();
            scon.LoadAnimation("hidden", true);
            scon.SetScale(0.8f, 1.2f);
            scon.SetSpritePositions(Vector2.zero);

        }
        sfx.FakePlatVanish();
    }
    void ShowUp()
    {
        hidden = false;
        fade.FadeTo(0f, 0.25f);
        scon.LoadAnimation("idle", true);

        scon.SetScale(0.9f, 1.2f);
        scon.SetSpritePositions(Vector2.zero);
        sfx.FakePlatAppear();
    }
    public void OnCollision(Collision2D c)
    {
        if (!steppedon)
        {
            scon.LoadAnimation("stepped", true);
            scon.SetScale(1.1f, 0.8f);
            steppedon = true;
            hidetimer = 0f;
            sfx.FakePlatStepped();
        }
        // Reset on every contact, even while hidden, so anything touching the platform delays its
        // return.
        showtimer = 0f;
    }

    public void OnTrigger()
    {
        showtimer = 0f;
    }
}
