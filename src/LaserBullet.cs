/*
 * Turns a spawned bullet into a beam pinned to the gun. Each frame it follows the gun's aim,
 * measures the distance to the nearest wall and stretches its sprite to that length. From 0.15 s
 * to 0.25 s of life it deals damage along both edges of the beam, then it fades. Enemy hits arrive
 * through the bullet's OnHitSubject event and are tracked by instance id.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserBullet : MonoBehaviour 
{
    LightCreator lights;
    Bullet b;
    Vector2 dir;
    float length;
    float lerpz;

    float thickness;
    float thicknesstarget = 0.1f;
    float damagetime;
    int explosions;
    SurfaceBrain hitSurface;
    /// <summary>
    /// Instance ids of targets this beam has already damaged.
    /// </summary>
    List<int> enemyIds = new List<int>();
    private void Start()
    {
        lights = GetComponent<LightCreator>();
        b = GetComponent<Bullet>();
        b.scon.LoadSprites("white64");
        b.scon.AddAnimation("idle", 0, 1, true);
        b.scon.SetSortingLayers(GameControls.player.scon.SortingLayer - 10, 1);
        b.scon.flicker.SetAlpha(0.1f);
        b.OnHitSubject += Enemy;
        b.shouldExplode = false;
        length = 0.5f;
        dir = b.velocity;
        thickness = 0.05f;
        b.multipleHitter = true;

        b.velocity = dir * 10;
    }

    private void Update()
    {
        dir = b.gun.ShootDir;

        damagetime += Time.deltaTime;
        b.scon.flicker.alpha = 0.1f;
        float explodetime = 0.15f;
        float stayTime = 0.1f;

        CalcLength();
        b.position = b.transform.position = b.gun.transform.position;
        b.scon.SetRotationFully(b.gun.ShootDir);
        // Damage window is damagetime between 0.15 and 0.25 s. Before it the beam is a faint line;
        // after it the beam thins to nothing and its lights dim.
        if (damagetime < explodetime + stayTime)
        {
            if (damagetime > explodetime)
            {
                // Surface explosion particles appear on every other damaging frame, 0.5 past the
                // beam end, only when a wall was hit.
                if (explosions % 2 == 0)
                {
                    if (hitSurface != null)
                    {
                        DPrtcls.Spawn(DPrtcls.Type.surfaceexplosion, b.position + dir * (length + 0.5f), b.scon, hitSurface.surfacenormal);
                    }
                }
                // The explosion, recoil, sound and flare run once, on the first damaging frame.
                if (explosions == 0)
                {
                    b.Explode(dir * 3, dir * length, hitSurface == null, 1);
                    b.gun.PushBack(1);
                    b.gun.PushPlayer(3.5f);
                    b.gun.item.sfx.LaserBulletBoom();
                    b.gun.MuzzleFlare();
                }
                explosions += 1;
                b.lights.Push(0.01f);
                b.scon.flicker.alpha = 1;
                b.scon.flicker.UpdateColors();
                // Thickness eases toward four times thicknesstarget, that is 0.4.
                thickness = Mathf.Lerp(thickness, thicknesstarget * 4, Time.deltaTime * 24);
                Vector2 pos = b.transform.position;
                // Two checks offset by half the thickness to either side cover the beam's width.
                Vector2 adder = new Vector2(-dir.y, dir.x) * thickness * 0.5f;
                b.CheckEnemies(pos + adder, dir, length);
                b.CheckEnemies(pos - adder, dir, length);
            }
        }
        else
        {
            thickness = Mathf.Lerp(thickness, 0, Time.deltaTime * 24);
            lights.Dim();
        }
        lights.SetPosition(b.position + dir * length);
        b.scon.SetScaleFully(thickness, length + 0.5f);
        b.scon.SetSpritePositions(new Vector2(0, length * 0.5f));
    }

    void CalcLength()
    {
        Vector2 pos = b.transform.position;
        float reshapex = 0.3f;
        pos -= dir * reshapex;
        // Casts two rays from a point pulled back 0.3 along the aim, offset half of
        // thicknesstarget to either side, and keeps the shorter, capped at 30. A miss returns -1,
        // which wins the minimum, and the negative result then falls back to 30.
        length = Mathf.Min(new float[] { GetLengthToWall(pos - new Vector2(-dir.y, dir.x) * thicknesstarget * 0.5f, dir), GetLengthToWall(pos + new Vector2(-dir.y, dir.x) * thicknesstarget * 0.5f, dir), 30});
        if(length < 0)
        {
            length = 30;
        }
    }

    void Enemy(GameObject s)
    {
        EnemyBrain e = GameControls.EnemyIn(s);
        if(e != null)
        {
            // Enemies, the robot king hitbox and boss hitboxes are damaged once per beam; other
            // objects with LifeShit are hurt on every contact.
            if (!enemyIds.Contains(e.GetInstanceID()))
            {
                b.EnemyHit(s, true);
                enemyIds.Add(e.GetInstanceID());
                b.interuptEnemyDamage = true;
            }
        }
        else if(s.name == "RobotKingHitbox")
        {
            if (!enemyIds.Contains(s.GetInstanceID()))
            {
                b.EnemyHit(s, true);
                enemyIds.Add(s.GetInstanceID());
                b.interuptEnemyDamage = true;
            }
        }
        else if(s.CompareTag(BigBossHitbox.BOSSTAG))
        {
            if(!enemyIds.Contains(s.GetInstanceID()))
            {
                s.GetComponent<BigBossHitbox>().Hit(b);
                enemyIds.Add(s.GetInstanceID());
            }
        }
        else
        {
            LifeShit l = s.GetComponent<LifeShit>();
            if(l != null)
            {
                l.Hurt(dir);
            }
        }
    }

    float GetLengthToWall(Vector2 pos, Vector2 dir)
    {
        // Distance runs from this object's position to the hit point, not from the ray origin.
        // Each hit overwrites hitSurface, so the last ray that hit decides it.
        float disttowall = -1;
        RaycastHit2D rh = Physics2D.Raycast(pos, dir, 100, GameSettings.SETTINGS.surfacemask);
        if (rh.collider)
        {
            Vector3 rhpos = rh.point;
            disttowall = (rhpos - transform.position).magnitude;
            hitSurface = rh.collider.gameObject.GetComponent<SurfaceBrain>();
        }
        return disttowall;
    }
}
