/*
 * Drives one sprite part. At wake it loads a Resources sheet and builds an "idle" animation from
 * the renderer's starting sprite. Each tick UpdateEverything lets the Rttn, Wbbl and Brthng
 * siblings advance and folds their results into local scale, rotation and position, and SetSprite
 * advances the current Anim onto the SpriteRenderer. LoadAnimation and CURANIM need Awake to have
 * run, because the list is empty until idle is added.
 */
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

[RequireComponent(typeof(Wbbl))]
[RequireComponent(typeof(Rttn))]
[RequireComponent(typeof(Brthng))]
public class AnimBrain : MonoBehaviour
{
    Sprite[] sprites;
    public string spriteSheet = "sprites";
    public int idleAnimFrames = 1;
    public bool looping = true;

    List<Anim> anims = new List<Anim>();

    SpriteRenderer ren;

    Vector2 scale;
    Vector2 offset;

    int curAnim;

    Wbbl wbbl;
    Rttn rttn;
    Brthng brthng;

    float animExposureMod = 1f;
    Color color;

    public Vector2 LOCPOS
    {
        get { return (Vector2)transform.localPosition; }
    }
    public float EXPOSUREMOD
    {
        get { return animExposureMod; }
        set { animExposureMod = value; }
    }
    public Vector2 POSITION
    {
        get {
            Vector2 wp = (Vector2)transform.localPosition;
            // Right after UpdateEverything writes localPosition, this equals the stored offset:
            // the rest point without the rotation shift.
            return wp - rttn.ROTPOS;
        }
    }
    public bool ONLASTFRAME
    {
        get { return CURANIM.ONLASTFRAME; }
    }
    public Wbbl WBBL
    {
        get { return wbbl; }
    }
    public Rttn RTTN
    {
        get { return rttn; }
    }
    public Brthng BRTHNG
    {
        get { return brthng; }
    }
    public Anim CURANIM
    {
        get { return anims[curAnim]; }
    }

    void Awake()
    {
        scale = (Vector2)transform.localScale;

        ren = GetComponent<SpriteRenderer>();
        wbbl = GetComponent<Wbbl>();
        rttn = GetComponent<Rttn>();
        brthng = GetComponent<Brthng>();

        LoadSpriteSheet();
        AddIdleAnim();

        color = ren.color;
    }

    void Start()
    {
        // Requires a parent; offset is this part's rest point, measured once from world positions.
        offset = (Vector2)(transform.position - transform.parent.position);
    }

    public void SetSprite()
    {
        if (curAnim < anims.Count)
        {
            anims[curAnim].Update(Time.deltaTime, looping);
            ren.sprite = anims[curAnim].CURRENTSPRITE;
        }
    }
    public void UpdateEverything()
    {
        // The multiplier is pushed into whichever Anim is current, so an animation switched to
        // later picks it up on the next call.
        CURANIM.exposureMod = animExposureMod;
        rttn.HandleRttn();
        wbbl.HandleWobble();
        brthng.HandleBrthng();

        Vector2 o = offset;

        float rot = rttn.ROTATION;

        // Wobble is added on top of the breathing-scaled base, so a Wbbl SCALE of zero leaves base
        // times SCALEMOD.
        Vector3 sc = scale * brthng.SCALEMOD + WBBL.SCALE;
        sc.z = 1;
        transform.localScale = sc;

        transform.localRotation = Quaternion.Euler(0, 0, rot + brthng.ROTATION);

        transform.localPosition = o + rttn.ROTPOS;
        DrawCross(POSITION, Color.green);
    }
    public Color COLOR
    {
        get { return ren.color; }
    }
    public void SetColor(Color color)
    {
        ren.color = color;
    }

    void DrawCross(Vector2 pos, Color color, float size = 0.05f)
    {
        Vector2 p = transform.parent.position;
        pos += p;
        float s = size;
        Debug.DrawRay(pos, new Vector3(s, s), color);
        Debug.DrawRay(pos, new Vector3(s, -s), color);
        Debug.DrawRay(pos, new Vector3(-s, s), color);
        Debug.DrawRay(pos, new Vector3(-s, -s), color);
    }

    public bool Is(string id)
    {
        return gameObject.name.ToLower().Contains(id.ToLower());
    }

    void LoadSpriteSheet()
    {
        sprites = Resources.LoadAll<Sprite>("Sprites/" + spriteSheet);
    }
    public void AddAnimation(string name, int startframe, int animLength = 1)
    {
        Anim anim = new Anim();
        anim.name = name;

        // Takes consecutive sheet entries: startframe 4 with animLength 3 uses sprites 4, 5 and 6.
        for(int i=startframe; i < startframe + animLength; i++)
        {
            anim.AddFrame(sprites[i]);
        }
        anims.Add(anim);
    }
    public bool LoadAnimation(string name, int startFrame = -1, bool force = false)
    {
        // Asking again for the playing animation keeps its frame and timer unless force is set.
        if (name == CURANIM.name && !force)
        {
            return true;
        }

        for (int i=0;i<anims.Count;i++)
        {
            if (anims[i].name == name)
            {
                curAnim = i;
                if (startFrame > -1)
                {
                    anims[i].CURFRAMEINDEX = startFrame;
                }
                else
                {
                    // The int overload of Random.Range excludes the max, so the start frame falls
                    // between 0 and FRAMECOUNT-1.
                    anims[i].CURFRAMEINDEX = UnityEngine.Random.Range(0, anims[i].FRAMECOUNT);
                }
                anims[i].ResetTime();
                return true;
            }
        }
        // An unknown name leaves the current animation unchanged.
        return false;
    }
    void AddIdleAnim()
    {
        string s = ren.sprite.name;
        int sIdx = 0;
        char c = s[0];
        // Ends with sIdx just past the first underscore: a sprite named "sheet_12" yields "12", so
        // idle starts at sheet index 12.
        while (c != '_')
        {
            c = s[sIdx];
            sIdx++;
        }
        s = s.Substring(sIdx);
        int startframe = int.Parse(s);

        AddAnimation("idle", startframe, idleAnimFrames);
    }

    public void SetSortingOrder(int sortingOrder)
    {
        ren.sortingOrder = sortingOrder;
    }
}
