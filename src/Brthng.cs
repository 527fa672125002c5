/*
 * Produces a slow breathing sway for the AnimBrain on the same object. HandleBrthng, called by the
 * brain each tick, derives a scale offset and a rotation from sine waves. It then adds a lean
 * based on how far a lagging point trails the part's position.
 */
using UnityEngine;

public class Brthng : MonoBehaviour
{
    public float rotationSpeed = 1f;
    public float rotationIntensity;

    public float scaleSpeed = 1f;
    public float scaleIntensity;

    public float drunkIntensity = 1f;
    public float drunkSpeed = 1f;

    AnimBrain anim;

    float sine;

    float rotation;
    float scale;
    float drunk;

    Vector2 draggingpos;
    Vector2 drunkDir;

    public float ROTATION
    {
        get { return rotation; }
    }
    public float SCALEMOD
    {
        get { return 1 + scale; }
    }
    public float SCALE
    {
        get { return scale; }
    }
    public Vector2 DRUNK
    {
        get {
            return drunkDir;
        }
    }

    void Start()
    {
        // A random large negative phase puts each instance at a different point of its waves.
        sine = UnityEngine.Random.Range(-9999f, -8888f);
        anim = GetComponent<AnimBrain>();
        if (transform.parent != null)
        {
            draggingpos = (Vector2)transform.parent.position;
        }
    }

    public void HandleBrthng()
    {
        sine += Time.deltaTime;

        // mod swings between 0.5 and 1.5 at a tenth of the main speed, slowly varying the
        // amplitude.
        float mod = 1f + Mathf.Cos(sine * scaleSpeed * 0.1f) * 0.5f;
        scale = Mathf.Sin(sine * scaleSpeed) * scaleIntensity * mod;

        mod = 1f + Mathf.Cos(sine * rotationSpeed * 0.1f) * 0.5f;
        rotation = Mathf.Cos(sine * rotationSpeed) * rotationIntensity * mod;


        Vector2 pos = (Vector2)transform.parent.position;
        if (anim == null)
        {
            return;
        }
        pos += anim.POSITION;
        draggingpos = Vector2.Lerp(draggingpos, pos, drunkSpeed * Time.deltaTime);
        drunkDir = (draggingpos - pos) * 0.1f;

        // A lag of 0.5 on x gives drunkDir.x 0.05, tilting about 2.9 degrees at intensity 1; the
        // parent's x scale mirrors the tilt.
        rotation -= drunkDir.x * drunkIntensity * Mathf.Rad2Deg * transform.parent.localScale.x;
        Debug.DrawRay(transform.position, new Vector3(drunkDir.x * drunkIntensity, 0f, 0f), Color.yellow);
    }
}
