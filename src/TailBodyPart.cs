/*
 * Builds and animates chains of sprite segments used for the door snake, tree trunks with roots,
 * and whale legs. CreateBody makes the segments in order and links each to the one before it as
 * parent, then returns the last one. UpdateBody, gulps, kill, sorting and timing changes begin at
 * that end and walk the parent links down to the first segment. Each segment lays itself out from
 * the position the caller passes in. Its direction blends a pull toward a target, a shared
 * rotation and a wiggle, and its scale eases toward a target.
 */
using UnityEngine;

public class TailBodyPart : MonoBehaviour
{
    TailBodyPart parent;
    SCON scon;
    public float sizelerp = 12f;
    public float basesize = 1f;
    public float timer;
    public float sinecounter;
    public float gulptimer;
    Vector2 targetpos;
    /// <summary>
    /// scale starts at zero after Setup and eases toward scaletarget, so new segments grow in.
    /// </summary>
    Vector2 scale, scaletarget = Vector2.one;
    /// <summary>
    /// Spacing multiplier for the segment. Values of 0.9 or less also cut the wiggle to a tenth.
    /// Whale legs use 0.5.
    /// </summary>
    float scalebitch = 1f;
    bool shouldsquirm;
    bool dead;
    bool unscaledAnimation;
    public enum BodyPartTypes
    {
        DoorSnake,
        TreeRoot,
        TreeTrunk,
        WhaleLeg
    }
    float indexValue;
    int index;
    public TailBodyPart branch;
    BodyPartTypes mytype;

    public bool GULPING
    {
        get
        {
            return gulptimer > 0;
        }
    }

    int totlength;
    void Awake()
    {
        SetScale(Vector2.one);
    }

    void Start()
    {
        // mytype is assigned after AddComponent has already run Awake, but before Start. So the
        // check below sees the real type.
        Vector2 pos = transform.position + Vector3.up * 20f;
        Vector2 realpos = transform.position;
        if (mytype == BodyPartTypes.TreeTrunk)
        {
            // Each trunk segment spawns a root chain of index plus 0 to 9 segments. It is scaled
            // by its place along the trunk (index/totlength) and aimed at a random point within
            // 200 units.
            basesize = (float)index / totlength;
            pos = realpos + Random.insideUnitCircle * 200f;
            branch = CreateBody(gameObject, pos, BodyPartTypes.TreeRoot, index + Random.Range(0, 10), basesize);
        }
    }

    public void SetScale(Vector2 v)
    {
        scaletarget = v;
    }

    public void SetUnscaledAnimations(bool unscaled = true)
    {
        unscaledAnimation = unscaled;
        if(parent != null)
            parent.SetUnscaledAnimations(unscaled);
    }

    void Update()
    {
        float d = unscaledAnimation ? Time.unscaledDeltaTime : Time.deltaTime;
        // The factor is sizelerp times frame time. At 12 and 60 fps it closes about 20% of the gap
        // each frame.
        scale = Vector2.Lerp(scale, scaletarget, sizelerp * d);
        scon.SetScale(scale.x, scale.y);
        if (dead)
        {
            scaletarget.x = 0f;
            scaletarget.y = 0.6f;
            sizelerp = 8f;
            // A dying segment narrows to zero width and 0.6 height and is destroyed once its width
            // is under 0.05.
            if (Mathf.Abs(scale.x) < 0.05f)
                Destroy(gameObject);
        }
        else if(!GameControls.PAUSED)
        {
            sinecounter += d;
            // Sin plus 1 ranges from 0 to 2, so the wiggle phase speeds up and slows down over
            // time.
            timer += d * (Mathf.Sin(sinecounter) + 1f);
        }
        if (gulptimer > 0f)
        {
            gulptimer -= d;
            if (gulptimer < 0f)
            {
                // Ends this segment's bulge, keeping any mirrored sign, and passes the gulp to the
                // segment before it. gulptimer is only set when a parent exists.
                float x = scaletarget.x < 0f ? -basesize : basesize;
                float y = scaletarget.y < 0f ? -basesize : basesize;
                scaletarget = new Vector2(x, y);
                parent.Gulp();
            }
        }
    }

    public void SetSortingLayer(int layer)
    {
        scon.SetSortingLayers(layer);
        if(parent != null)
            parent.SetSortingLayer(layer);
    }

    public void Setup(TailBodyPart parent, Vector2 targetpos, int index, float indexValue, bool shouldsquirm = false)
    {
        this.index = index;
        this.indexValue = indexValue;
        // A large negative start offset by indexValue gives each segment its own wiggle phase.
        timer = sinecounter = -99999 - indexValue * 100f;
        this.shouldsquirm = shouldsquirm;
        this.parent = parent;
        this.targetpos = targetpos;
        scon = GetComponentInChildren<SCON>();
        scon.SetScale(0, 0);
        // Range 0 to 99 above 50 is 49 chances in 100 per axis to mirror the sprite.
        if (Random.Range(0, 100) > 50)
            scaletarget.x = -1f;

        if (Random.Range(0, 100) > 50)
            scaletarget.y = -1f;

        scale = Vector2.zero;
        // Sets both the actual scale and the SCON target to zero at once, so segments start
        // invisible.
        scon.SetScaleTarget(0, 0, 0.00000001f);
    }

    public void UpdateBody(Vector2 parentpos, Vector2 rot)
    {
        Color c = Color.white;
 
        UpdateBody(parentpos, rot, c);
    }

    public Vector2 UpdateBody(Vector2 parentpos, Vector2 rot, Color color)
    {
        Vector2 postgt = transform.position;
        // Wiggle is a unit-ish circle motion, full size when scalebitch is above 0.9 and a tenth
        // otherwise.
        Vector2 wiggle = new Vector2(Mathf.Cos(timer), Mathf.Sin(timer * 0.94f)) * (scalebitch > 0.9f ? 1f : 0.1f);
        Vector2 dif = targetpos - postgt;

        // indexValue is i/length times the size modifier. Segments near 0 point toward targetpos
        // and segments near 1 follow rot. Example: with length 50, segment 25 has 0.5 and blends
        // both equally.
        float tip = indexValue;


        Vector2 diftarget = Vector2.Lerp(dif.normalized, rot, tip);

        // The wiggle gets up to 20% weight, fading to none as tip nears 1.
        diftarget = Vector2.Lerp(diftarget, wiggle, (1f - tip) * 0.2f).normalized;

        // Segment spacing is the absolute scale height times scalebitch, so mirrored or shrinking
        // segments still sit at a positive distance.
        postgt = parentpos + diftarget * Mathf.Abs(scaletarget.y) * scalebitch;
        if (parent != null)
        {
            // The parent is placed from this segment's position. Half of its direction is added to
            // this segment's rotation, which smooths the bends.
            diftarget += parent.UpdateBody(postgt, rot, color) * 0.5f;
        }


        transform.position = postgt;

        scon.SetRotationTarget(diftarget);
        scon.SetColors(color);
        return diftarget;
    }

    public void Gulp()
    {
        float x = scaletarget.x < 0f ? -basesize : basesize;
        float y = scaletarget.y < 0f ? -basesize : basesize;
        // Bulges to 1.5 times width and 1.35 times height of basesize, keeping any mirrored sign.
        // Segments with a parent hold this for 0.025 to 0.1 s before Update relays the gulp.
        scaletarget = new Vector2(1.5f * x, 1.35f * y);
        if (parent != null)
            gulptimer = Random.Range(0.025f, 0.1f);
    }

    public void Kill()
    {
        dead = true;
        if(parent != null)
            parent.Kill();
    }

    public static TailBodyPart CreateBody(GameObject parent, Vector2 targetpos, BodyPartTypes type, int length = 50, float sizemod = 1)
    {
        GameObject go = new GameObject("Body");
        go.transform.parent = parent.transform;
        TailBodyPart ret = null;

        for (int i = 0; i < length; i++)
        {
            // d rises from 0 for the first segment toward sizemod for the last. It drives both the
            // blend weight in UpdateBody and the root and trunk scale.
            float d = (float)i / (float)length;
            d *= sizemod;

            GameObject za = new GameObject("bodypart");
            za.transform.parent = go.transform;
            SCON sc = za.AddComponent<AnimationBrain>().SpriteContainer;
            TailBodyPart tail = za.AddComponent<TailBodyPart>();
            tail.mytype = type;
            tail.totlength = length;
            if (type == BodyPartTypes.DoorSnake)
            {
                // Only segments past 70% of the length squirm. With length 50 those are i from 36
                // on.
                tail.Setup(ret, targetpos, i, d, i > length * 0.7f);
                sc.LoadSprites("bigsprites2");
                int frame = 20;
                int rnd = Random.Range(0, 100);
                // The overlapping checks pick frame 26 for rolls 0 to 14, 32 for 15 to 29, 38 for
                // 30 to 44, and 20 otherwise. That gives 15%, 15%, 15% and 55%.
                if (rnd < 45)
                    frame = 38;
                if (rnd < 30)
                    frame = 32;
                if (rnd < 15)
                    frame = 26;
                sc.AddAnimation("idle", frame, 6, true);
            }

            if (type == BodyPartTypes.WhaleLeg)
            {
                tail.Setup(ret, targetpos, i, d, false);
                sc.LoadSprites("sprites");
                sc.AddAnimation("idle", 188, 6, true);
                tail.scalebitch = 0.5f;
            }

            // The random sign flips here affect only root and trunk segments, which scale by
            // baseposmod times d.
            Vector2 baseposmod = Vector2.one;
            if (Random.Range(0, 100) < 50)
                baseposmod.x *= -1f;

            if (Random.Range(0, 100) < 50)
                baseposmod.y *= -1f;

            if (type == BodyPartTypes.TreeRoot)
            {
                tail.Setup(ret, targetpos, i, d, true);
                sc.LoadSprites("bigsprites2");
                int frame = 20;
                int rnd = Random.Range(0, 100);
                if (rnd < 45)
                    frame = 38;
                if (rnd < 30)
                    frame = 32;
                if (rnd < 15)
                    frame = 26;
                sc.AddAnimation("idle", frame, 6, true);
                tail.SetScale(baseposmod * d);
            }

            if (type == BodyPartTypes.TreeTrunk)
            {
                tail.Setup(ret, targetpos, i, d, true);
                sc.LoadSprites("treesprites");
                sc.AddAnimation("idle", Random.Range(0, 3), 1, true);
                tail.SetScale(baseposmod * d);
            }

            // The same layer is used for a whole chain and depends only on its length. For
            // example, 50 segments give -1952. tail.scon is set by Setup, and each handled type
            // calls Setup before this line.
            tail.scon.SetSortingLayers(-(2002 - length));
            ret = tail;
        }
        return ret;
    }
}
