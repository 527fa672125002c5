/*
 * Gives a decaying squash wobble as an additive scale offset read by AnimBrain. HandleWobble eases
 * scale toward scaleTarget times two cosine waves, whose amplitude curWobble fades to zero.
 */
using UnityEngine;

public class Wbbl : MonoBehaviour
{
    Vector2 scaleTarget;
    Vector2 curWobble;
    Vector2 scale;

    float timer;

    public Vector2 SCALEPLUSONE
    {
        get { return scale + Vector2.one; }
    }
    public Vector2 SCALE
    {
        get { return scale; }
    }
    public Vector2 SCALETARGET
    {
        get { return scaleTarget; }
        set { scaleTarget = value; }
    }
    void Awake()
    {
        timer = -UnityEngine.Random.Range(8888f, 9999f);
        scaleTarget = (Vector2)transform.localScale;
    }

    public void HandleWobble(bool instant = false)
    {
        float speed = 24f * Time.deltaTime;
        if (instant)
        {
            // A rate of 1 makes the lerps jump straight to their targets.
            speed = 1f;
        }

        Vector2 wobble = new Vector2(Mathf.Cos(timer * 20.123413f) * curWobble.x, Mathf.Cos(timer * 25.124413f) * curWobble.y);

        scale = Vector2.Lerp(scale, new Vector2(scaleTarget.x * wobble.x, scaleTarget.y * wobble.y), speed);

        curWobble = Vector2.Lerp(curWobble, Vector2.zero, speed * 0.5f);

        timer += Time.deltaTime;
    }
    public void Wiggle(float x, float y)
    {
        // Resetting the timer starts both cosines at their peak, so Wiggle(0.3,0.3) with target
        // (1,1) first aims scale at (0.3,0.3).
        timer = 0f;
        Wobble(x, y);
    }
    public void Wobble(float x, float y)
    {
        curWobble = new Vector2(x, y);
    }
}
