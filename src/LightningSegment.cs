/*
 * Draws one jittering electric bolt segment as a bar with a ball at each end, stretched every
 * frame from its own jittered position to a target end point. ComeAlive places and starts it,
 * SetEnd moves the target, and SetChild links another segment that Update pins to this segment's
 * far end, so linked segments follow one another. A segment flagged onyourown fades out over a
 * quarter second and then destroys itself.
 */
using UnityEngine;

public class LightningSegment : MonoBehaviour
{
    public LightningSegment child;


    Vector2 pos;
    Vector2 end;
    Vector2 rot;
    float life;

    float sine;
    float mod;
    float updateTimer;
    public bool alive = false;
    public bool onyourown = false;

    SpriteRenderer[] rens;

    void Awake()
    {
        // Index 0 is the bar, centred at local x 0.5. Once the parent is scaled along x to the
        // bolt length, the bar spans from this object's origin to the end point. Indices 1 and 2
        // are the balls at the far end and at the origin. All three start at zero scale until
        // Update sizes them.
        rens = new SpriteRenderer[3];
        CreatePiece("white64", 0, 1f / 2);
        CreatePiece("ball", 1, 1);
        CreatePiece("ball", 2, 0);


        // A segment already flagged alive starts at a random point inside the unit circle. The
        // child is saved first and restored afterward because ComeAlive clears it.
        if (alive)
        {
            LightningSegment l = this.child;
            ComeAlive(UnityEngine.Random.insideUnitCircle);
            SetChild(l);
        }
    }
    void CreatePiece(string name, int id, float xpush)
    {
        GameObject rendererObject = new GameObject(name);
        rens[id] = rendererObject.AddComponent<SpriteRenderer>();
        rens[id].sprite = Resources.Load<Sprite>("Sprites/" + name);
        rendererObject.transform.SetParent(this.transform);
        rendererObject.transform.localPosition = new Vector3(xpush, 0, 0);
        rendererObject.transform.localScale = Vector2.zero;
    }
    public Vector2 CONNECTIONPOINT
    {
        get
        {
            // Because rot is the end point minus the jittered position, this equals the end point
            // minus the jitter offset.
            return new Vector2(this.transform.position.x, this.transform.position.y) + rot;
        }
    }
    public bool ALIVE
    {
        get
        {
            return alive;
        }
    }

    void Update()
    {
        if (alive)
        {
            if (updateTimer < 0)
            {
                sine += Time.deltaTime * (1 + Mathf.Sin(sine) * 0.4f) * UnityEngine.Random.Range(10f, 40f);
                updateTimer = UnityEngine.Random.Range(0.01f, 0.1f);
            }
            else
            {
                updateTimer -= Time.deltaTime;
            }
            float s = sine * 30 * mod;
            Vector2 pos = this.transform.position;
            // Each axis of the offset reaches at most mod times life. For example, mod 0.3 and
            // life 1 give up to 0.3 per axis, and the magnitude is capped at 1.
            Vector2 posoffset = new Vector2(Mathf.Sin(s * 0.9451251f), Mathf.Cos(s * 0.8412442f)) * mod * life;
            if (posoffset.magnitude > 1)
            {
                posoffset.Normalize();
            }
            pos += posoffset;
            // A zero end vector counts as unset, and the previous stretch and rotation are kept.
            if (end.magnitude > 0.00001f)
            {
                rot = end - pos;
                this.transform.localScale = new Vector2(rot.magnitude, life * 0.2f);
                this.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(rot.y, rot.x) * Mathf.Rad2Deg);
            }
            if (child != null)
            {
                child.transform.position = CONNECTIONPOINT;
            }

            if (onyourown)
            {
                life -= Time.deltaTime * 4;
            }
            if (life < 0)
            {
                life = 0;
            }

            // With onyourown set, life drops by 4 per second, so it goes from 1 to 0 in 0.25 s.
            // The y scale (life times 0.2) then reaches 0, alive turns false, and the else branch
            // destroys the object on the next frame.
            if (this.transform.localScale.y < 0.00001f)
            {
                alive = false;
            }
            Vector2 scale = this.transform.localScale;
            if (scale.x > 0 && scale.y > 0)
            {
                rens[0].transform.localScale = Vector2.one;
                // Dividing by the parent's scale cancels the bar's stretch, so the balls keep
                // their shape at a size of 0.2 times life.
                rens[1].transform.localScale = new Vector3(1 / scale.x, 1 / scale.y, 1) * 0.2f * life;
                rens[2].transform.localScale = new Vector3(1 / scale.x, 1 / scale.y, 1) * 0.2f * life;
            }
            
        }
        else
        {
            transform.localScale = Vector3.zero;
            if (onyourown)
            {
                Destroy(this.gameObject);
            }
        }
    }
    public void SetEnd(Vector2 v)
    {
        end = v;
    }
    public void ComeAlive(Vector2 endpos)
    {
        alive = true;
        LightningSegment l = this;
        transform.position = endpos;
        l.pos = endpos;
        SetEnd(endpos);
        life = 1;
        mod = UnityEngine.Random.Range(0.1f, 0.5f);
        // Each segment starts at a different random phase, so segments don't flicker in step.
        sine = UnityEngine.Random.Range(-9999f, -8888f);
        child = null;
    }
    public void SetChild(LightningSegment l)
    {
        child = l;
    }
    public void SetColor(Color c)
    {
        foreach(SpriteRenderer spr in rens)
        {
            spr.color = c;
        }
    }

}
