/*
 * Makes an object latch onto the nearest FlyingBall within 10 units and circle it at distance.
 * While unattached it searches again every 5 to 6 seconds. While attached, velocity eases toward a
 * moving point on the circle. Losing line of sight detaches it and restores its weight. Attach and
 * detach tell the ball through GetOrbiter and LoseOrbiter, and tint the sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OrbitingBehaviour : MonoBehaviour {

    CollisionHelper col;

    float sine;
    public float distance = 1f;
    
    SpriteRenderer ren;
    float m;

    FlyingBall subject;
    bool ORBITING { get { return subject != null; } }
    // Use this for initialization
    void Start()
    {
        ren = GetComponent<SpriteRenderer>();
        col = GetComponent<CollisionHelper>();
        m = Random.Range(0.8f, 1.5f);
        StartCoroutine("FindClosestBall");
    }

    // Update is called once per frame
    void Update()
    {
        // sine advances 2 radians per second, about one lap every 3.14 seconds, and also swings
        // the approach speed between 7 and 13.
        sine += Time.deltaTime * 2f;
        if (ORBITING)
        {
            if (!col.CanSee(subject.transform.position))
            {
                StopOrbiting();
            }
            else
            {
                float speed = 10 + Mathf.Sin(sine) * 3;
                col.VEL = Vector2.Lerp(col.VEL, Dir() * speed, speed * Time.deltaTime);
            }
        }

        // Pressing W detaches at once.
        if (Input.GetKeyDown("w"))
            StopOrbiting();
    }

    Vector2 Dir()
    {
        Vector2 ball = subject.transform.position;
        Vector2 circle = new Vector2(Mathf.Cos(sine), Mathf.Sin(sine)) * distance;
        Vector2 dir = ball + circle - col.POS;
        // Scaling by the clamped distance slows the approach near the slot: a 0.4 offset gives a
        // 0.4-long vector, while a 3-unit offset gives a unit vector.
        return dir.normalized * Mathf.Clamp01(dir.magnitude);
    }


    void StartOrbiting(FlyingBall t)
    {
        if (!ORBITING)
        {
            subject = t;
            subject.GetOrbiter(this);
            
            col.PHYS.SetWeight(0);

            ren.color = Color.green;
        }
    }
    void StopOrbiting()
    {
        if (ORBITING)
        {
            subject.LoseOrbiter(this);
            subject = null;

            col.PHYS.SetWeight(3);

            ren.color = Color.red;
            transform.Rotate(0, 0, 0.1f);
        }
    }

    /// <summary>
    /// Spaces orbiters evenly: SetIndex(1, 4) gives t 0.25 and a phase of π/2, a quarter lap ahead;
    /// n must be non-zero.
    /// </summary>
    public void SetIndex(int i, int n)
    {
        float t = (float)i / n;
        sine = Mathf.PI * 2 * t;
    }

    IEnumerator FindClosestBall()
    {
        while (true)
        {
            if (!ORBITING)
            {
                FlyingBall[] balls = FindObjectsOfType<FlyingBall>();
                // Starting the best distance at 10 ignores balls 10 or more units away; on a tie
                // the earlier array entry wins.
                float dist = 10;
                int index = -1;
                for (int i = 0; i < balls.Length; i++)
                {
                    float d = (balls[i].transform.position - transform.position).magnitude;
                    if (d < dist)
                    {
                        dist = d;
                        index = i;
                    }
                }
                if (index > -1)
                {
                    StartOrbiting(balls[index]);
                }
            }
            yield return new WaitForSeconds(Random.Range(5f, 6f));
        }
    }
}
