/*
 * Tracks a part's rotation in degrees and the position shift that makes it swing around an anchor.
 * HandleRttn eases rotation back to an idle angle unless LookAt aimed it within the last 0.2
 * seconds. AnimBrain reads ROTATION and ROTPOS to place the sprite.
 */
using UnityEngine;

public class Rttn : MonoBehaviour
{
    public float anchorOffset;

    AnimBrain anim;
    Vector2 idleOffset;
    Vector2 rotpos;

    float rotation;
    float idleangle;
    float pointTimer;

    public float ROTATION
    {
        get { return rotation; }
    }
    Vector2 POSITION
    {
        get { return (Vector2)transform.position; }
    }
    public Vector2 ROTPOS
    {
        // Zero at the starting rotation. Starting at z 0 gives idleOffset (0,-1); turned to 90,
        // rotpos is (1,0), and this returns (1,1) times anchorOffset.
        get { return (rotpos - idleOffset) * anchorOffset; }
    }
    public Vector2 ANCHORPOSITION
    {
        get { return POSITION - ROTPOS; }
    }

    void Awake()
    {
        anim = GetComponent<AnimBrain>();
        rotation = idleangle = transform.localRotation.eulerAngles.z;
        CalcRotPos();
        idleOffset = rotpos;
    }

    public void HandleRttn()
    {
        CalcRotPos();

        if (pointTimer < 0f)
        {
            rotation = Mathf.LerpAngle(rotation, idleangle, 12f * Time.deltaTime);
        }
        else
        {
            pointTimer -= Time.deltaTime;
        }
    }
    public void CalcRotPos()
    {
        // The 90 degree shift makes z 0 point straight down, to (0,-1).
        float r = (transform.localRotation.eulerAngles.z - 90f) * Mathf.Deg2Rad;
        rotpos = new Vector2(Mathf.Cos(r), Mathf.Sin(r));
    }
    public void LookAt(Vector2 pos)
    {
        Vector2 a = ANCHORPOSITION;
        Vector2 d = ((Vector2)(a - pos)) * anchorOffset;

        Vector2 s = (Vector2)transform.parent.localScale;
        // Scaling by the parent's scale flips x for a mirrored parent.
        d = new Vector2(d.x * s.x, d.y * s.y);

        float r = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - 90f;
        rotation = Mathf.LerpAngle(rotation, r, 12f * Time.deltaTime);
        pointTimer = 0.2f;
    }
    public void RotateTowards(Vector2 dir)
    {
        float r = rotation * Mathf.Deg2Rad;
        Vector2 rot = new Vector2(Mathf.Cos(r), Mathf.Sin(r));
        rot = Vector2.Lerp(rot, dir, 12f * Time.deltaTime);
        // This angle has no -90 shift, unlike Angle and LookAt, and dir is blended unnormalized.
        rotation = Mathf.Atan2(rot.y, rot.x) * Mathf.Rad2Deg;
    }

    float Angle(Vector2 v)
    {
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg - 90f;
    }

    public void SetRotation(float r)
    {
        rotation = r;
    }
    public void SetRotation(Vector2 r)
    {
        SetRotation(Angle(r));
    }

    public void SetRotationTarget(float r)
    {
        idleangle = r;
    }
    public void SetRotationTarget(Vector2 r)
    {
        SetRotationTarget(Angle(r));
    }

    /// <summary>
    /// Setting both the current and the idle angle skips the easing.
    /// </summary>
    public void SetRotationFully(float r)
    {
        SetRotation(r);
        SetRotationTarget(r);
    }
    public void SetRotationFully(Vector2 r)
    {
        float a = Angle(r);
        SetRotation(a);
        SetRotationTarget(a);
    }
}
