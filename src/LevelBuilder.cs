/*
 * Lets the user draw ground at runtime: a mouse drag or repeated F presses create SurfaceBrain
 * segments under one LevelContainer object. Segment end points snap to earlier ones and are
 * recorded, so later segments join up.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelBuilder : MonoBehaviour {

    public GameObject cursor;

    private GameObject groundcontainer;
    /// <summary>
    /// Drag start in world space; zero means no drag, which also hides the cursor.
    /// </summary>
    private Vector2 mp;
    public float stepinc = 0.2f, steplength = 1f, stepheight = 1f;
    private float sine;
    private Vector2 sinepos;
    public bool allowInput = true;

    private List<Vector2> snapPositions = new List<Vector2>();

    private void Update()
    {
        if (allowInput)
        {
            if (Input.GetMouseButtonDown(0))//dragging
            {
                mp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            if (Input.GetMouseButtonUp(0))
            {
                Vector2 cp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                CreateGround(mp, cp);
                mp = Vector3.zero;
            }

            if (Input.GetKeyDown("f"))//sine
            {
                // The first F press only records the mouse position; each later press adds a
                // segment rising by Sin(sine) * stepheight, so with defaults the first is flat and
                // the next rises by about 0.2.
                if (sinepos.magnitude > 0.1f)
                {
                    Vector2 j = sinepos;
                    sinepos = new Vector2(sinepos.x + steplength, sinepos.y + Mathf.Sin(sine) * stepheight);

                    CreateGround(j, sinepos);

                    sine += stepinc;
                }
                else
                {
                    sinepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }
            }

            if (mp.magnitude > 0)
            {
                cursor.transform.position = mp;
            }
            else
            {
                cursor.transform.position = new Vector3(-999f, -999f);
            }
        }
    }

    /// <summary>
    /// Moves v onto the first recorded point within 0.5 units, then records v; duplicates are kept.
    /// </summary>
    private void Snapping(ref Vector2 v)
    {
        float snap = 0.5f;
        for(int i = 0; i < snapPositions.Count; i++)
        {
            var dif = (snapPositions[i] - v).magnitude;
            if (dif < snap)
            {
                v = snapPositions[i];
                break;
            }
        }
        snapPositions.Add(v);
    }

    private SurfaceBrain CreateSurface(bool constantTile = false)
    {
        var G = new GameObject("Ground");
        SurfaceBrain s = G.AddComponent<SurfaceBrain>();
        G.transform.parent = groundcontainer.transform;

        return s;
    }

    public void CreateGround(Vector2 mp, Vector2 cp, bool constantTile = false)
    {
        // Limits the segment to one unit from mp: a drag from (0,0) to (3,4) yields (0.6,0.8).
        cp = mp + (cp - mp).normalized;

        Snapping(ref mp); 
        Snapping(ref cp);

        // Segments shorter than 0.5 after snapping are dropped and the drag start is cleared.
        if((mp - cp).magnitude < 0.5f)
        {
            this.mp = Vector2.zero;
            return;
        }

        if (groundcontainer == null)
        {
            groundcontainer = new GameObject("LevelContainer");
        }
        SurfaceBrain S = CreateSurface(constantTile);

        S.SetConstantTiles(constantTile);

        S.Setup(mp, cp);

        Vector2 dif = mp - cp;
        // Perpendicular of mp - cp: from (0,0) to (1,0) the normal is (0,-1).
        S.SetNormal(new Vector2(-dif.y, dif.x));
    }

    void CreateRoof(Vector2 mp, Vector2 cp, Transform parent)
    {
        GameObject roof = new GameObject("roof");
        roof.layer = LayerMask.NameToLayer("Roof");
        roof.transform.parent = parent;
        roof.transform.position = new Vector3(0, -1, 0);

        BoxCollider2D boxcol = roof.AddComponent<BoxCollider2D>();

    }
}
