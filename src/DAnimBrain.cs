/*
 * Drives one sprite part of a hierarchical rig. In Awake it gathers the sibling components, loads
 * every sprite of a sheet from Resources (the sheet is named by the current sprite's name prefix)
 * and builds an "idle" animation from the frame number after the underscore. Each frame Update
 * advances the current animation and sets the sprite. Only parts without a parent call
 * UpdateEverything, which writes scale, rotation and position from the DWbbl, DRttn and DBrthng
 * values and then recurses into the children collected in Start. A child is placed at its parent's
 * POSITION plus the rest offset measured in Start, turned by the parent's z rotation.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// These guarantee the four components that Awake fetches with GetComponent; a SpriteRenderer is
/// not listed, yet Awake, Update and LoadSpriteSheet all use one.
/// </summary>
[RequireComponent(typeof(DBrthng))]
[RequireComponent(typeof(DRttn))]
[RequireComponent(typeof(DWbbl))]
[RequireComponent(typeof(DSrtOrdr))]
public class DAnimBrain : MonoBehaviour {

	/// <summary>
	/// Weights how far the parent's wobble scale pushes this part's offset outward in
	/// UpdateEverything.
	/// </summary>
	public float parentWobbleMod = 0.5f;

    //parenting system
    public DAnimBrain parent;
    /// <summary>
    /// Set in Awake from parent. Every Awake runs before any Start for objects present at load, so
    /// the children scan in other parts' Start already sees it.
    /// </summary>
    DAnimBrain pAnim;
    public bool transmitRotation;
    /// <summary>
    /// When true, the parent's world z rotation in degrees is added to this part's rotation in
    /// UpdateEverything.
    /// </summary>
    public bool followParentRotation;

    //spritesheetlogic
    Sprite[] sprites;
    List<DAnim> anims = new List<DAnim>();
    SpriteRenderer ren;
    /// <summary>
    /// Rest localScale captured in Awake; it is the base that DBrthng's SCALEMOD multiplies every
    /// frame.
    /// </summary>
    Vector2 scale;
    /// <summary>
    /// Rest displacement of this part from its parent's POSITION, measured once in Start.
    /// </summary>
    Vector2 offset;
    /// <summary>
    /// Index into anims; it starts at 0, which is the idle animation Awake adds.
    /// </summary>
    int curAnim;
    DWbbl wbbl;
    DRttn rttn;
    DBrthng brthng;
    DSrtOrdr srtOrdr;
    DAnimContainer container;
    /// <summary>
    /// Written at the end of UpdateEverything and added back at its start, so each call first
    /// undoes the previous frame's shift before computing a new one.
    /// </summary>
    Vector2 anchorShift;

    public Vector2 LOCPOS
    {
        get
        {
            return transform.localPosition;
        }
    }


	/// <summary>
	/// Removes the DRttn anchor vector that UpdateEverything adds to localPosition, giving the
	/// point the part is laid out from.
	/// </summary>
	public Vector2 POSITION
    {
        get
        {
            Vector2 p = transform.localPosition;
            p -= rttn.ROTPOS; 
            return p;
        }
    }

    public DWbbl WBBL {get{return wbbl;}}
    public DRttn RTTN {get{return rttn;}}
    public DSrtOrdr SRTORDR {get{return srtOrdr;}}
    public DAnim CURANIM {get{return anims[curAnim];}}
    public DAnimBrain PANIM {get{return pAnim;}}

    Color color;

    void Awake()
    {
        scale = transform.localScale;
        container = GetComponentInParent<DAnimContainer>();
        ren = GetComponent<SpriteRenderer>();
        wbbl = GetComponent<DWbbl>();
        rttn = GetComponent<DRttn>();
        brthng = GetComponent<DBrthng>();
        srtOrdr = GetComponent<DSrtOrdr>();

        if(parent != null)
        {
            pAnim = parent.GetComponent<DAnimBrain>();
        }

        // LoadSpriteSheet must fill sprites before AddIdleAnim indexes into it.
        LoadSpriteSheet();

        AddIdleAnim();

        color = ren.color;
    }
    /// <summary>
    /// Number of consecutive sheet frames in the idle animation, counted from the index in the
    /// sprite's name.
    /// </summary>
    public int idleAnimFrames = 1;
    List<DAnimBrain> children;
    void Start()
    {
        children = new List<DAnimBrain>();

        // Scans every DAnimBrain under this object's transform parent, including itself, and keeps
        // those whose pAnim is this part; it needs a transform parent.
        DAnimBrain[] abs = transform.parent.GetComponentsInChildren<DAnimBrain>();

        foreach(DAnimBrain a in abs)
        {
            if(a.pAnim == this)
            {
                children.Add(a);
            }
        }

        if(parent != null)
        {
            // Both POSITIONs are local, so for example a child at (1,2) with a parent at (1,0)
            // stores offset (0,2).
            offset = POSITION - pAnim.POSITION;
        }
    }

    void Update()
    {
        if (curAnim < anims.Count)
        {
            anims[curAnim].Update(Time.deltaTime);
            ren.sprite = anims[curAnim].CURRENTSPRITE;

        }

        // Children are not driven here; the root's recursion updates them after their parent's
        // transform is written in the same frame.
        if(parent == null)
        {
            UpdateEverything();
        }

        // Container colour replaces the renderer colour every frame.
        ren.color = container.COLOR;


        //Debugging
        DrawCross(POSITION, Color.green);
    }
    public void UpdateEverything()
    {
        // Wobble advances first, so this frame's SCALE feeds both the position and the scale
        // below.
        wbbl.HandleWobble();

        Vector2 p = POSITION + anchorShift;
        float r = rttn.ROTATION;


        if (parent != null)
        {
            // Offset becomes an angle plus the parent's z rotation. For offset (0,2) and a parent
            // at 90°, the angle is π/2 + π/2 = π, so direction is (-1,0)·2 = (-2,0).
            float offsety = Mathf.Atan2(offset.y, offset.x);
            offsety += parent.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;

            Vector2 direction = new Vector2(Mathf.Cos(offsety), Mathf.Sin(offsety));

            direction *= offset.magnitude;

            Vector2 parentscale = pAnim.wbbl.SCALE;

            p = pAnim.POSITION;
            p += direction;
            // DBrthng's scale lengthens the arm by twice its value; for a SCALE of 0.1 the arm
            // grows by 0.2 × direction.
            p += direction * brthng.SCALE * 2;

            // The parent's wobble stretches the arm component-wise, weighted by parentWobbleMod.
            p += new Vector2(direction.x * parentscale.x, direction.y * parentscale.y) * parentWobbleMod;

            if (followParentRotation)
            {
                r += parent.transform.rotation.eulerAngles.z;
            }

        }

        // For scale (1,1), SCALEMOD 1.1 and wobble (0.05,-0.05) this gives (1.15,1.05). z is reset
        // because the Vector2-to-Vector3 conversion leaves it at 0.
        Vector3 newscale = scale * brthng.SCALEMOD + WBBL.SCALE;
        newscale.z = 1;

        transform.localScale = newscale;

        transform.localRotation = Quaternion.Euler(0,0,r + brthng.ROTATION);


        // The anchor is shifted by the wobble magnitude, and that shift is stored for the next
        // call to undo.
        Vector2 anchorpos = rttn.ROTPOS;
        anchorShift = anchorpos * wbbl.SCALE.magnitude;
        transform.localPosition = p + anchorpos - anchorShift;

        // Recursion runs after this part's transform is written, so children read its updated
        // rotation and POSITION.
        foreach(DAnimBrain a in children)
        {
            a.UpdateEverything();
        }
    }

    public Color COLOR{get{return ren.color;}}
    public void SetColor(Color blend)
    {
    }

    /// <summary>
    /// POSITION is local, so it is moved by the parent's world position before four Scene-view rays
    /// are drawn.
    /// </summary>
    void DrawCross(Vector2 pos, Color color, float size = 0.05f)
    {
        Vector2 off = transform.parent.position;
        pos += off;
        float s = size;
        Debug.DrawRay(pos, new Vector3(s, s), color);
        Debug.DrawRay(pos, new Vector3(s, -s), color);
        Debug.DrawRay(pos, new Vector3(-s, s), color);
        Debug.DrawRay(pos, new Vector3(-s, -s), color);
    }

    /// <summary>
    /// Case-insensitive substring match on the object name; "Arm_L" matches "arm", and an empty id
    /// matches every part.
    /// </summary>
    public bool Is(string id)
    {
        return gameObject.name.ToLower().Contains(id.ToLower());
    }

    /// <summary>
    /// Sheet name is everything before the first underscore, so "body_3" loads
    /// Resources/Sprites/body; a name with no underscore is used whole.
    /// </summary>
    void LoadSpriteSheet()
    {
        string sname = ren.sprite.name;

        string sheetName = string.Empty;

        for (int i = 0; i < sname.Length; i++)
        {
            if (sname[i] != '_')
            {
                sheetName += sname[i];
            }else
            {
                break;
            }
        }
        print(sheetName);
        sprites = Resources.LoadAll<Sprite>("Sprites/" + sheetName);
    }

    /// <summary>
    /// Animation functions
    /// </summary>
    public void AddAnimation(string name, int startframe, int animLength = 1)
    {
        DAnim anim = new DAnim();

        anim.name = name;
        for(int i = startframe; i < startframe + animLength;i++)
        {
            anim.AddFrame(sprites[i]);
        }

        anims.Add(anim);
    }
    /// <summary>
    /// Selects the first animation with this name. A negative startFrame picks a random frame in
    /// [0, FRAMECOUNT); an unknown name leaves the current animation as it is.
    /// </summary>
    public void LoadAnimation(string name, int startFrame = -1)
    {
        for (int i = 0; i < anims.Count; i++)
        {
            if (anims[i].name == name)
            {
                curAnim = i;
                if(startFrame > - 1)
                {
                    anims[i].CURFRAMEINDEX = startFrame;

                }else
                {
                    anims[i].CURFRAMEINDEX = Random.Range(0, anims[i].FRAMECOUNT);
                }
                return;
            }
        }
        print("Couldn't find animation: " + name);
    }

    /// <summary>
    /// Parses the digits after the first underscore. For "body_12" the loop stops with wordindex 5,
    /// so Substring gives "12" and the idle starts at frame 12. A missing underscore or non-digit
    /// text throws.
    /// </summary>
    void AddIdleAnim()
    {
        string sname = ren.sprite.name;
        char c = sname[0];

        int wordindex = 0;

        while (c != '_')
        {
            c = sname[wordindex];
            wordindex++;
        }
        
        sname = sname.Substring(wordindex);

        int value = int.Parse(sname);

        AddAnimation("idle", value, idleAnimFrames);
    }
}
