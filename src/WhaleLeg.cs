/*
 * Builds a TailBodyPart leg on this object in Start, then each LateUpdate drives it with this
 * object's position, the negated SCON rotation and the SCON colour.
 */
using UnityEngine;

public class WhaleLeg : MonoBehaviour
{
    SCON scon;
    TailBodyPart leg;

    void Start()
    {
        scon = GetComponentInChildren<SCON>();

        Vector2 pos = transform.position;
        pos += new Vector2(0, 25);

        leg = TailBodyPart.CreateBody(gameObject, transform.position, TailBodyPart.BodyPartTypes.WhaleLeg, 20, 0.25f);
    }

    void LateUpdate()
    {
        leg.UpdateBody(transform.position, -scon.ROTATION, scon.GetColor(0));
    }
}
