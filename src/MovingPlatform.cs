/*
 * A platform hangs on a gravity-free Rigidbody2D that springs back toward its starting position.
 * Contact with the Agent layer weakens the pull so the platform can be pushed away. About a second
 * after contact ends, the pull builds up again and returns it home.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{

    SCON scon;


    Vector2 startposition;
    Vector2 vel;
    public Rigidbody2D body;

    float steppedtimer;

    float movespeed;


    // Use this for initialization
    void Start()
    {
        body = gameObject.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.constraints = RigidbodyConstraints2D.FreezeRotation;

        startposition = transform.position;
        scon = GetComponentInChildren<SCON>();

        scon.AddAnimation("blink", 11, 6);
        scon.AddAnimation("idle", 10, 6);

        movespeed = 0;
        


    }

    private void Update()
    {

        if(steppedtimer < 0)
        {
            // Once steppedtimer runs out, the spring strength eases toward 20, pulling the
            // platform back.
            movespeed = Mathf.Lerp(movespeed, 20, 0.05f);
            
        }
        else
        {
            movespeed = Mathf.Lerp(movespeed, 0, 0.05f);
            steppedtimer -= Time.deltaTime;
        }
        
        // Target velocity is the offset to the start position times movespeed, so the pull is
        // stronger the farther the platform has drifted; blending at 0.025 smooths it out.
        body.velocity = Vector2.Lerp(body.velocity, (startposition - body.position) * movespeed, 0.025f);

    }

    void OnCollisionStay2D(Collision2D c)
    {
        if (c.gameObject.layer == LayerMask.NameToLayer("Agent"))
        {
            // Each frame of contact resets the countdown, so the spring stays weak while anything
            // from that layer rests on it.
            steppedtimer = 1;
        }
    }




}
