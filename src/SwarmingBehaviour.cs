/*
 * A creature rests on the ground until a player comes within 2 units. It then flies around its
 * start point for 7 to 12 seconds, wandering at random and steering away from surfaces. It drops
 * back only once the player is more than 4 units away. A coroutine polls player distance every 0.1
 * to 0.2 s to switch states, and Update moves the creature only near the screen. Weight doubles as
 * the flying flag: StartFlying sets it to 0 and StopFlying to 0.25.
 */
using UnityEngine;
using System.Collections;

public class SwarmingBehaviour : MonoBehaviour
{
    SCON scon;

    PhysicsObject phys;

    Vector2 vel;
    Vector2 startpos;

    float timer;
    float flytime;

    float movespeed = 3f;

    bool FLYTIMEOVER
    {
        get
        {
            return flytime < 0;
        }
    }

    bool FLYING
    {
        get
        {
            // Still counts as flying while weight is near zero, even after flytime runs out,
            // because only the distance check in LookForPlayer restores weight.
            return phys.weight < 0.1f || !FLYTIMEOVER;
        }
    }


    void Start()
    {
        phys = GetComponent<PhysicsObject>();
        
        scon = GetComponentInChildren<SCON>();
        StartCoroutine("LookForPlayer");

        startpos = transform.position;
        StopFlying();

        TeleportToGround();
    }

    void Update()
    {
        // Skipped unless within a 4-unit margin of the screen, so off-screen swarmers also pause
        // their timers.
        if (!CAM.ONSCREEN(phys.POSITION, Vector2.one * 4f))
            return;
        
        if (FLYING)
        {
            flytime -= Time.deltaTime;
            timer += Time.deltaTime;
            // After about 0.7 s, offset by a random -0.3 to 0.3, it picks a new random velocity of
            // up to movespeed.
            if (timer > 0.7f)
            {
                vel = UnityEngine.Random.insideUnitCircle * movespeed;
                timer = UnityEngine.Random.Range(-0.3f, 0.3f);
            }

            // In the final second of flight, velocity is steered back toward the start point.
            if (flytime < 1f)
            {
                Vector2 dir = (startpos - phys.POSITION).normalized;

                vel = Vector2.Lerp(vel, dir * movespeed, 6f * Time.deltaTime);
            }

            // Adding 4 units upward means the sprite leans only slightly toward its velocity.
            scon.SetRotationTarget(vel + Vector2.up * 4, 0.05f);

            AvoidSurfaces();

            phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, vel, 1.25f * Time.deltaTime);
        }
        else
        {
            if (phys.GROUNDED)
            {
                scon.LoadAnimation("idle", true);
            }
            else
            {
                phys.VELOCITY *= 0.99f;
                scon.SetRotationTarget(Vector2.up, 0.01f);
            }
        }
    }

    IEnumerator LookForPlayer()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));

            float dist = 0;
            GameControls.ClosestPlayer(phys.POSITION, ref dist, false);

            if (dist < 2)
            {
                StartFlying();
            }

            // Landing needs both conditions. With the player between 2 and 4 units away, it keeps
            // flying.
            if (dist > 4f && FLYTIMEOVER)
            {
                StopFlying();
            }
        }
    }


    void StartFlying()
    {
        // Only a creature with positive weight starts, so repeated triggers during flight do not
        // reset flytime.
        if (phys.weight > 0)
        {
            scon.LoadAnimation("flying", true);

            phys.SetWeight(0);
            phys.SetFriction(0.05f);
            phys.SetBounciness(1.5f);
            if (phys.GROUNDED)
            {
                phys.VELOCITY = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(2f, 4f));
            }
            vel = Vector2.zero;
            flytime = UnityEngine.Random.Range(7f, 12f);
        }
    }

    void StopFlying()
    {
        if (phys.weight < 0.1f)
        {
            phys.SetWeight(0.25f);
            phys.SetBounciness(0);
            phys.SetFriction(0.8f);
        }
    }

    void AvoidSurfaces()
    {
        RaycastHit2D ray;
        float distance = 2;
        Vector2 dir;

        // One random probe per frame. The z part of onUnitSphere is dropped, so the 2D direction
        // can be shorter than 1. On a hit, velocity swings halfway toward moving away from the
        // surface at 1.25 times speed.
        dir = UnityEngine.Random.onUnitSphere;
        ray = Physics2D.Raycast(phys.POSITION, dir, distance, (int)GameSettings.SETTINGS.surfacemask);

        if (ray)
        {
            vel = Vector2.Lerp(vel, -dir * movespeed * 1.25f, 0.55f);
        }

        Debug.DrawRay(phys.POSITION, dir * distance, Color.cyan);
    }


    void TeleportToGround()
    {
        // Snaps onto the first surface within 20 units below, raised by the radius so the creature
        // rests on top of it.
        RaycastHit2D ray = Physics2D.Raycast(phys.POSITION, Vector2.down, 20f, (int)GameSettings.SETTINGS.surfacemask);

        if (ray)
        {
            transform.position = ray.point + Vector2.up * phys.radius;
        }
    }
}
