/*
 * Shows a dead cave boss as a physics body. Activate copies the live boss's position, rotation and
 * color and starts it moving. Update then eases gravity toward 3 and keeps the sprite's rotation
 * and faded color in step with the body.
 */
using UnityEngine;

public class CaveBossCarcass : MonoBehaviour
{
    AnimationBrain anim;
    Rigidbody2D body;
    private Color color;

    void Start()
    {
        anim = GetComponent<AnimationBrain>();
        anim.scon.AddAnimation("idle", 42, 6, true);
        body = GetComponent<Rigidbody2D>();
    }
    void Update()
    {
        if (!body.isKinematic)
        {
            float grav = body.gravityScale;
            grav = Mathf.Lerp(grav, 3, 6 * Time.deltaTime);
            body.gravityScale = grav;
            // The sprite rotation follows the rigidbody's angle in radians, and the color is half
            // blended toward the camera background.
            anim.scon.SetRotationFully(transform.rotation.eulerAngles.z*Mathf.Deg2Rad);
            anim.scon.SetColors(COLBOT.BlendColors(color, Camera.main.backgroundColor, 0.5f, 1f), -1);
        }
    }
    public void Activate(Vector2 pos, Vector2 dir, SCON scon)
    {
        transform.position = pos;
        transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(scon.rotation.y, scon.rotation.x)*Mathf.Rad2Deg);
        body.isKinematic = false;
        body.gravityScale = 0;
        body.velocity = dir;
        anim.scon.SetColors(scon.GetColor(0), -1);
        color = scon.GetColor(0);
    }
}
