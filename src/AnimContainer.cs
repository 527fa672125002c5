/*
 * Gates a child AnimBrain behind an animating flag. Update composes its transform, and LateUpdate
 * then advances its sprite, so the sprite choice follows that frame's motion.
 */
using System;
using UnityEngine;

public class AnimContainer : MonoBehaviour
{
    public bool animating;

    AnimBrain ab;

    public AnimBrain BRAIN
    {
        get { return ab; }
    }
    public bool ANIMATING
    {
        get { return animating; }
        set
        {
            if (value)
            {
                StartAnimating();
            }
            else
            {
                StopAnimating();
            }
        }
    }
    public Vector2 POSITION
    {
        get { return transform.position; }
    }
    public int LOOKDIR
    {
        get { return transform.localScale.x > 0.0f ? 1 : -1; }
        set
        {
            Vector2 s = (Vector2)transform.localScale;
            // Keeps the scale magnitude and applies the sign: x of 2 with value -1 becomes -2.
            transform.localScale = new Vector3(Math.Abs(s.x) * value, s.y, 1);
        }
    }


    void Awake()
    {
        ab = GetComponentInChildren<AnimBrain>();
    }

    void Update()
    {
        if (animating)
        {
            ab.UpdateEverything();
        }
    }

    void LateUpdate()
    {
        if (animating)
        {
            ab.SetSprite();
        }
    }

    public void StartAnimating()
    {
        animating = true;
    }
    public void StopAnimating()
    {
        animating = false;
        // Zero scale hides this object and its children. StartAnimating only sets the flag back,
        // and writing the field directly skips this step.
        transform.localScale = Vector2.zero;
    }
}
