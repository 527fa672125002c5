/*
 * Creates a child GameObject with an SCON component and sets it up from the spritesheet,
 * spritelayer and renderers fields. It can also remove this object's own SpriteRenderer and attach
 * a FlickeringColor. The static CreateScon does the same for any GameObject with fixed settings,
 * and CreateFlicker adds a flicker later.
 */
using UnityEngine;

[SelectionBase]
public class AnimationBrain : MonoBehaviour
{
    public bool removeSpriteRenderer;
    public bool getRotationFromTransform;
    public bool fakeScon;
    public SCON scon;
    // Use this for initialization
    void Awake()
    {

        GameObject newobj = new GameObject("SCON");
        scon = newobj.AddComponent<SCON>();
        newobj.transform.SetParent(transform, false);
        newobj.transform.localPosition = Vector3.zero;
        // A zero scale keeps the SCON in the hierarchy while drawing it at no visible size.
        newobj.transform.localScale = fakeScon ? Vector3.zero : Vector3.one;

        // The field initializers at the bottom of the class supply defaults for spritesheet,
        // spritelayer and renderers, and inspector values replace them before Awake runs.
        scon.SetupScon(spritesheet, spritelayer, 1, 6, renderers);
        scon.FLICKER = GetComponent<FlickeringColor>();
        if (removeSpriteRenderer)
            Destroy(GetComponent<SpriteRenderer>());

        if (getRotationFromTransform)
        {

            // The transform's z angle is converted to radians and turned a further quarter turn,
            // so a 0° transform gives π/2. Setting both the target and the current rotation means
            // no turning shows at start.
            float r = transform.localRotation.eulerAngles.z * Mathf.Deg2Rad;
            r += Mathf.PI * 0.5f;
            scon.SetRotationTarget(r, 0.2f);
            scon.SetRotation(r);
        }
    }


    public static SCON CreateScon(GameObject subject, string spritesheet, bool removeRenderer = true, bool addFlicker = true)
    {
        GameObject newobj = new GameObject("SCON");
        SCON scon = newobj.AddComponent<SCON>();
        newobj.transform.SetParent(subject.transform, false);
        // Places the SCON ahead of the subject's other children in transform order.
        newobj.transform.SetAsFirstSibling();
        newobj.transform.localPosition = Vector3.zero;

        scon.SetupScon(spritesheet, -145, 1);
        if (addFlicker)
        {
            scon.FLICKER = subject.AddComponent<FlickeringColor>();
            scon.flicker.SetSCON(scon);
        }
        if (removeRenderer)
            Destroy(subject.GetComponent<SpriteRenderer>());

        return scon;
    }

    public FlickeringColor CreateFlicker()
    {
        scon.FLICKER = gameObject.AddComponent<FlickeringColor>();
        scon.flicker.SetSCON(scon);
        return scon.flicker;
    }

    public SCON SpriteContainer
    {
        get
        {
            return scon;
        }
    }
    public string spritesheet = "sprites";
    public int spritelayer = -1000;
    public int renderers = 1;
}
