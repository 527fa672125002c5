/*
 * Animates one cutscene sprite. Each frame, Display sets its local position and rotation from
 * several parts: the resting position, a wandering direction from an added RanDir, an optional
 * audio-driven shake, and a displacement along a randomised hide direction. While shown,
 * displacement eases toward zero so the sprite slides in, alpha climbs toward alphaTarget, and the
 * colour flickers. After Hide, it waits a delay based on sorting order, then fades out and slides
 * away along the hide direction. When the parent CutsceneManager has cantRemove set, unscaled time
 * is used and hiding never progresses.
 */
using UnityEngine;

public class CutsceneImage : MonoBehaviour
{
    public float movement = 0.1f;
    public float rotation = 0.1f;
    public float flicker = 0.1f;
    public float randirspeed = 4;
    public float alphaTarget = 1;
    public Vector2 hideDir = Vector2.down;

    Transform parent;

    SpriteRenderer ren;
    Vector2 lp;
    RanDir ran;
    public bool hidden = false;
    float baserotation;
    float flickerTimer;
    float fadetimer;
    float displacement;
    float alpha;
    Vector2 hidedir;

    /// <summary>
    /// The fade delay is 0.1 per sorting step, and fadetimer falls at twice the time rate, so order
    /// 10 waits 0.5 seconds.
    /// </summary>
    float TARGETFADETIMER { get { return (float)ren.sortingOrder * 0.1f; } }

    CutsceneManager mana;

    void Awake()
    {
        ren = GetComponent<SpriteRenderer>();
        mana = GetComponentInParent<CutsceneManager>();
    }
    void Start()
    {
        hidden = false;
        lp = transform.localPosition;
        ran = gameObject.AddComponent<RanDir>();
        baserotation = transform.rotation.eulerAngles.z;
        // Starting at full displacement places the sprite off along hidedir, from where Update
        // eases it in.
        displacement = 1;
        ran.SetSpeed(randirspeed);

        // Adds random jitter of up to 30% of hideDir's length.
        hidedir = Random.insideUnitCircle * hideDir.magnitude * 0.3f + hideDir;

        ran.unscaledByTime = mana.cantRemove;
    }

    void Update()
    {
        Display();
        if (hidden && !mana.cantRemove)
        {
            Fade();
        }
        else
        {
            float tim = Time.deltaTime;
            if (mana.cantRemove)
                tim = Time.unscaledDeltaTime;
            displacement = Mathf.Lerp(displacement, 0.00001f, 12 * tim);

            flickerTimer -= tim;
            if (flickerTimer < 0 && flicker < 1)
            {
                // Every 0.05–0.2 seconds, the alpha is set randomly between (0.9 − flicker) and
                // 0.9 of the current alpha. A flicker of 1 or more skips this step.
                float c = Random.Range(0.9f - flicker, 0.9f) * alpha;
                ren.color = new Color(1, 1, 1, c);
                flickerTimer = Random.Range(0.05f, 0.2f);
            }
            alpha += tim * 2;
            if (alpha > alphaTarget)
                alpha = alphaTarget;
        }
    }
    void Fade()
    {
        float tim = Time.deltaTime;
        if (mana.cantRemove)
            tim = Time.unscaledDeltaTime;

        if (fadetimer < 0)
        {
            Color c = ren.color;
            c.a -= tim * 2;
            if (c.a < 0)
                c.a = 0;

            ren.color = c;

            // Displacement grows at a steady rate plus an amount proportional to itself, so the
            // slide away speeds up.
            displacement += tim * 3 + Time.deltaTime * displacement * 4;
        }
        else
        {
            fadetimer -= tim * 2;
        }
    }

    void Display()
    {
        if (parent != null)
        {
            transform.SetParent(parent);
        }

        Vector2 dir = ran.DIR;
        Vector2 shakepos = Vector2.zero;
        if (sr != null)
        {
            shakepos = sr.Shaking() * 0.5f * randirspeed * 0.25f;
        }

        Vector2 pos = lp + hidedir * displacement + dir * movement + shakepos;
        transform.localPosition = pos;

        // Adding Vector2.up makes the wander tilt the sprite slightly around upright. The -90
        // cancels the 90° angle of straight up, so at rest the rotation equals baserotation.
        Vector2 rot = dir * rotation + Vector2.up;
        float r = Mathf.Atan2(rot.y, rot.x) * Mathf.Rad2Deg;

        float extrarot = 0;
        if (sr != null)
            extrarot = sr.Sine(40) * 0.5f;
        transform.localRotation = Quaternion.Euler(0, 0, -90 + baserotation + r + extrarot);
    }

    public void Hide()
    {
        if (!hidden)
        {
            parent = transform.parent;
            transform.parent = null;
            // Removing the offset added by SetSortingOrder makes the delay depend on the sorting
            // order the sprite had before SetSortingOrder.
            fadetimer = TARGETFADETIMER - extrasorting;
        }
        hidden = true;
    }

    public bool VISIBLE()
    {
        return ren.color.a > 0;
    }

    SoundReaction sr;
    public void ListenTo(AudioSource source)
    {
        sr = gameObject.AddComponent<SoundReaction>();
        sr.ListenTo(source);
    }

    int extrasorting;
    public void SetSortingOrder(int extra)
    {
        // The offset is added to the current order, while extrasorting remembers only the most
        // recent one.
        ren.sortingOrder += extra;
        extrasorting = extra;
    }

    public int GetSortingOrder()
    {
        return ren.sortingOrder;
    }
}
