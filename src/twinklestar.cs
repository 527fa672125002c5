/*
 * A background star that drifts and pulses. The timer starts at a random large negative value,
 * which gives each star its own phase. The scale follows sin(timer)·scalebase and goes negative
 * for half of each cycle, while the drift speed swings with a rate set by spdmod.
 */
using UnityEngine;

public class TwinkleStar : MonoBehaviour {

    SCON scon;
    Vector2 vel;

    Vector2 pos;

    float timer;

    float spdmod;

    float scalebase;
    void Start()
    {
        scon = GetComponentInChildren<SCON>();

        timer = Random.Range(-9999f, -8888f);

        spdmod = Random.Range(0.5f, 1.5f);

        scalebase = Random.Range(0.5f, 1f);

        pos = (Vector2)transform.position;

        vel = Random.insideUnitCircle;
        scon.AddAnimation("idle", 64, 6, true);
        if (Random.Range(0, 100) < 20)
        {
            scon.FLICKER.myColor = FlickeringColor.GameColors.ENEMY;
        }

        // The second roll can override the first, so a star ends up as BULLET 20% of the time and
        // as ENEMY 16% of the time.
        if (Random.Range(0, 100) < 20)
        {
            scon.FLICKER.myColor = FlickeringColor.GameColors.BULLET;
        }
    }

    // Update is called once per frame
    void Update()
    {
        pos += vel * Time.deltaTime * Mathf.Sin(timer * (2f - spdmod)) * spdmod;

        float scale = Mathf.Sin(timer) * scalebase;
        scon.SetScale(scale, scale, -1);

        timer += Time.deltaTime;

        transform.position = pos;
        scon.FLICKER.SetBackgroundBlend(0.7f, 1f);
    }
}
