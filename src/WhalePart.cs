/*
 * Animates one segment of a whale chain. Awake sizes the segment by its index and picks an idle
 * animation and angle offset by type. Update aims the sprite along the segment's rotation. For
 * non-face segments with a hinge, it cycles a randomly driven joint motor on and off.
 */
using UnityEngine;

public class WhalePart : MonoBehaviour
{
    public enum WhalePartType
    {
        Face,
        Bodypart,
        Tail,
    }

    public WhalePartType partType;

    HingeJoint2D hinge;
    SCON scon;
    public int index;

    float movetimer;
    float movedelay;
    public float anglemod;

    void Awake()
    {
        hinge = GetComponent<HingeJoint2D>();
        // Segments shrink along the chain: index 0 gives scale 2 and index 4 gives 1.
        transform.localScale = Vector3.one * 4 * (2f / (index + 4));
        movetimer = UnityEngine.Random.Range(1f, 3f);
        // Kept negative, because movetimer keeps counting down past 0 until it passes this value.
        movedelay = -UnityEngine.Random.Range(1, 3f);
        scon = GetComponentInChildren<SCON>();
        anglemod = 0.5f;
        if (partType == WhalePartType.Tail)
        {
            anglemod = 0;
            scon.AddAnimation("idle", 6);
            scon.SetSpritePositions(new Vector2(0, 0.32f));
        }
        else if (partType == WhalePartType.Face)
        {
            anglemod = Mathf.PI * 0.5f;
            scon.AddAnimation("idle", 13, 1);
        }
        else
        {
            scon.AddAnimation("idle", 0);
        }
    }

    void Update()
    {
        // 0.017 roughly converts degrees to radians, and anglemod adds the per-type offset.
        scon.SetRotationTarget(transform.localRotation.eulerAngles.z * 0.017f + anglemod);
        if (partType == WhalePartType.Face)
        {
            return;
        }
        if (hinge != null)
        {
            movetimer -= Time.deltaTime;
            // Once movetimer reaches 0, the motor stays off until it falls below movedelay, which
            // is a pause of 1 to 3 seconds. A new random-speed motor then runs until the next 1 to
            // 3 second timer expires.
            if (movetimer < 0)
            {
                hinge.useMotor = false;
                if (movetimer < movedelay)
                {
                    hinge.useMotor = true;
                    JointMotor2D motor = new JointMotor2D();
                    motor.maxMotorTorque = 10000;
                    motor.motorSpeed = UnityEngine.Random.Range(-10, 10f);
                    hinge.motor = motor;

                    movetimer = UnityEngine.Random.Range(1f, 3f);
                    movedelay = -UnityEngine.Random.Range(1, 3f);
                }
            }
        }
    }
}
