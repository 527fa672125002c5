/*
 * Steering shared by flying enemies. Owners set TARGETPOSITION and call FlyToTarget each frame, or
 * call Idle when there is nothing to chase. Movement comes from a smoothed steering vector that
 * slides sideways away from walls it detects. A separation vector, built in Update from
 * overlapping enemies, is added in both paths before the result goes to EnemyBrain.Move. With
 * handleRotation set, the sprite tilts with the vertical part of the steering.
 */
using UnityEngine;

public class FlyingEnemy : MonoBehaviour {

    public bool handleRotation;

    public float maxmovespeed;
    float movespeed;

    Vector2 targetposition;

    EnemyBrain enemy;
    PhysicsObject physics;

    Vector2 dirawayfromothers;
    Cooldown steeringCD;
    SCON scon;
    public Cooldown idleCD;
    public Vector2 idleDir;

    float minIdleDistance;

    public Vector2 TARGETPOSITION { get { return targetposition; } set { targetposition = value; } }
    /// <summary>
    /// A target closer than about 0.316 units to the world origin counts as no target.
    /// </summary>
    public bool HASTARGETPOSITION { get { return targetposition.sqrMagnitude > 0.1f; } }

    public float rotationAmount = 1;

    // Use this for initialization
    void Awake ()
    {
        physics = GetComponent<PhysicsObject>();
        enemy = GetComponent<EnemyBrain>();
        scon = GetComponentInChildren<SCON>();
        dirawayfromothers = Vector2.zero;
        steeringCD = new Cooldown(1, false);
        steeringCD.Shuffle();
        idleCD = new Cooldown(1, false);
        idleCD.Stop();
	}

    void Start() {
        if (handleRotation)
        {
            scon.SetScaleFully(1, 1);
        }
    }
    // Update is called once per frame
    void Update ()
    {
        if (!GameControls.CINEMATIC && enemy.onscreen && !enemy.life.STUNNED)
        {
            CollideWithOthers();
            if(handleRotation)
            {
                RotateTowardsDirection();
            }
        }
    }

    public void Idle()
    {
        // minIdleDistance decays by 2 per second while above 4 and otherwise snaps to 4.
        if (minIdleDistance > 4)
        {
            minIdleDistance -= Time.deltaTime * 2;
        }
        else
        {
            minIdleDistance = 4;
        }
        enemy.VELOCITY *= 0.95f;
        DecreaseDragging();
        idleCD.Count();
        if (idleCD.DONE)
        {

            // A direction is kept only if it is non-zero and a half-radius probe two lengths ahead
            // is clear; otherwise the cooldown restarts and a random direction 0.5 to 1.5 long
            // replaces it.
            if (idleDir.magnitude > 0.01f
                && GameControls.PositionInSightRadiused(physics.POSITION, physics.radius * 0.5f, physics.POSITION + idleDir * 2, 666))
            {
                enemy.Move(idleDir + dirawayfromothers, true);
            }
            else
            {
                idleCD.Reset(-1);
                idleDir = Random.insideUnitCircle.normalized * Random.Range(0.5f, 1.5f);
            }
        }
        Debug.DrawRay(physics.POSITION, idleDir);
    }


    Vector2 draggingdirection;

    void RotateTowardsDirection()
    {
        // With rotationAmount 1 and lookdir 1, straight-up steering gives 1 + π/2 and level
        // steering gives π/2, so the tilt follows the vertical steering component.
        scon.SetRotationTarget(rotationAmount * enemy.lookdir * draggingdirection.normalized.y + Mathf.PI / 2, 0.05f);
    }

    public void DecreaseDragging()
    {
        draggingdirection = Vector2.Lerp(draggingdirection, Vector2.zero, 6 * Time.deltaTime);
    }

    public void FlyToTarget()
    {
        Vector2 targetPos = targetposition;
        Vector2 dir = (targetPos - physics.POSITION).normalized;
        // The blend rate scales with steeringCD.VAL, so ResetMovespeed, which only resets
        // steeringCD, changes how fast the heading turns rather than movespeed itself.
        draggingdirection = Vector2.Lerp(draggingdirection, dir, 3 * steeringCD.VAL * Time.deltaTime);
        steeringCD.Count();

        // cross is dir turned a quarter turn counter-clockwise; two rays parallel to dir, one unit
        // to each side and radius long, push the steering away from whichever side meets a
        // surface.
        Vector2 cross = new Vector2(-dir.y, dir.x);
        RaycastHit2D res = Physics2D.Raycast(physics.POSITION + cross, dir, physics.radius, GameSettings.SETTINGS.surfacemask);
        if (res.collider)
        {
            draggingdirection = Vector2.Lerp(draggingdirection, -cross, 6 * Time.deltaTime);
        }
        RaycastHit2D res2 = Physics2D.Raycast(physics.POSITION - cross, dir, physics.radius, GameSettings.SETTINGS.surfacemask);
        if (res2.collider)
        {
            draggingdirection = Vector2.Lerp(draggingdirection, +cross, 6 * Time.deltaTime);
        }

        // The move uses last frame's movespeed, which then eases toward maxmovespeed; it starts at
        // 0, so the first frames of flight are slow.
        enemy.Move((draggingdirection + dirawayfromothers) * movespeed, false);
        movespeed = Mathf.Lerp(movespeed, maxmovespeed, 3 * Time.deltaTime);
    }

    public void ResetMovespeed(float f = -1)
    {
        steeringCD.Reset(f);
    }

    void CollideWithOthers()
    {
        // Every overlapping enemy-mask collider other than this one pulls dirawayfromothers toward
        // a length-2 vector pointing away from it, with later array entries weighted more; with
        // none, it decays toward zero.
        Collider2D[] cols = Physics2D.OverlapCircleAll(physics.POSITION, physics.radius, GameSettings.SETTINGS.enemymask);
        int l = cols.Length;
        bool do2 = false;
        for (int i = 0; i < l; i++)
        {
            if (cols[i].gameObject != gameObject)
            {
                Vector2 pos = cols[i].gameObject.transform.position;
                Vector2 dir = (physics.POSITION - pos).normalized;
                dirawayfromothers = Vector2.Lerp(dirawayfromothers, dir * 2, 12 * Time.deltaTime);
                do2 = true;
            }
        }
        if (!do2)
        {
            dirawayfromothers = Vector2.Lerp(dirawayfromothers, Vector2.zero, 6 * Time.deltaTime);
        }
    }
}
