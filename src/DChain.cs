/*
 * Builds and drives a trailing chain of sprite parts. CreateChain spawns linked DChain objects
 * behind this root, each with its own AnimationBrain. Every LateUpdate a part drags a tail point
 * to stay within distance of itself and moves its child onto that tail. Non-root parts also add a
 * drifting velocity from RanDir and the parent's rotation. Each part then aims its sprite along
 * the line to its neighbours.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

public class DChain : MonoBehaviour
{
    DChain parent;
    DChain child;

    Vector2 tail;
    Vector2 velocity;


    public AnimationBrain anim;
    RanDir randir;

    public int length = -1;
    public float distance = 1f;
    public float velocitySpeed = 1f;

    public int animStart;
    public int animLength = 6;
    public int animRand = 1;

    Vector2 rotVel = Vector2.zero;

    public bool ROOT
    {
        get { return parent == null; }
    }
    public bool LAST
    {
        get { return child == null; }
    }
   

    void Awake()
    {
        randir = gameObject.AddComponent<RanDir>();
        tail = (Vector2)transform.position;
        anim = GetComponentInChildren<AnimationBrain>();
    }

    void Start()
    {
        AddIdleAnim();
    }
    void AddIdleAnim()
    {
        // Picks one of animRand blocks of animLength frames: with animStart 0, length 6 and pick
        // 2, the animation starts at frame 12.
        anim.scon.AddAnimation("idle", animStart + UnityEngine.Random.Range(0, animRand) * animLength, animLength);
    }

    public List<DChain> CreateChain(int length)
    {
        List<DChain> dchains = new List<DChain>();
        anim.scon.SetSpritePositions(anim.gameObject.transform.localPosition);
        anim.gameObject.transform.localPosition = (Vector3)Vector2.zero;
        DChain prevPart = this;
        for (int i = 0;i<length;i++)
        {
            GameObject part = new GameObject("dchain");
            part.transform.position = transform.position;

            GameObject sprite = new GameObject("sprite");
            sprite.transform.SetParent(part.transform, false);  
            Vector2 scale = prevPart.anim.transform.localScale;

            // Only the last nine parts shrink, each to 0.9 of the previous part's scale. distance
            // is the root's own field, so later parts and the root keep the reduced value.
            if (length - i < 10)//nice for points to grow smaller like a tail;
            {
                scale *= 0.9f;
                distance *= 0.9f;
            }
            sprite.transform.localScale = scale;

            AnimationBrain ab = sprite.AddComponent<AnimationBrain>();//register animation brain for this sprite and leverage
            ab.scon.LoadSprites(anim.scon.SPRITESHEET);
            ab.scon.SetSortingLayers(anim.scon.SortingLayer);
            ab.scon.SetSpritePositions(anim.scon.SpritePosition(0));
            ab.scon.SetScaleTarget(UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1, UnityEngine.Random.Range(0,2) == 0 ? 1 : -1);

            DChain dc = part.AddComponent<DChain>();
            dc.distance = distance;
            dc.velocitySpeed = velocitySpeed;
            dc.anim = ab;
            // Linking both ways lets LateUpdate reach the parent for rotation and the child for
            // placement.
            dc.parent = prevPart;

            dc.animStart = animStart;
            dc.animRand = animRand;
            dc.animLength = animLength;

            dchains.Add(dc);
            prevPart.child = dc;
            prevPart = dc;
        }

        return dchains;
    }

    void LateUpdate()
    {
        Vector2 pos = (Vector2)transform.position;
        Vector2 d = pos - tail;
        float mag = d.magnitude;
        if (mag > distance)
        {
            // The tail is pulled to exactly distance behind: pos (3,0), tail (0,0) and distance 1
            // give tail (2,0).
            tail = pos - d.normalized * distance;
            
        }

        if (!LAST)
        {
            // Each part positions its child, so the chain follows its root one link at a time.
            child.transform.position = tail;
            child.anim.scon.SetColors(anim.scon.GetColor(0));
        }

        if (!ROOT)
        {
            //make this move around

            velocity = Vector2.Lerp(velocity, randir.DIR * 5f, Time.deltaTime * 0.5f);//tweakable value here
            Vector2 rot = -parent.anim.scon.ROTATION;
            velocity = Vector2.Lerp(velocity, rot, Time.deltaTime);//tweakable value here
            tail += velocity * Time.deltaTime * velocitySpeed;
        }


        //handle rotation
        Vector2 r = pos - tail;

        if (!ROOT)
        {
            // Non-root parts aim along the bend: the vector to the parent minus the vector to the
            // child. The root aims along its own motion, pos minus tail.
            Vector2 core = (Vector2)(parent.transform.position - transform.position);
            r = core;
            if (!LAST)
            {
                Vector2 ext = (Vector2)(child.transform.position - transform.position);
                r -= ext;
            }
        }

        // A zero vector has no direction, so the rotation target is left alone.
        if (r.magnitude > 0)
        {
            anim.scon.SetRotationTarget(r, 0.2f);
        }


    }
}
