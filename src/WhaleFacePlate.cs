/*
 * Drives one part of the whale face. Start sets up its SCON animations, colours and sorting by
 * part type. Eyes and mouths register with the parent WhaleFace, which later calls the expression
 * methods. Each of those methods acts only on the matching part type. Every frame the part takes
 * the camera background colour or the parent flicker colour. The Filling part has no SCON and
 * tints a SpriteRenderer instead.
 */
using UnityEngine;

public class WhaleFacePlate : MonoBehaviour
{
    public enum FacePartType
    {
        Skin,
        Eye,
        Mouth,
        Zit,
        Filling,
        Scar,
        Leg,
    }

    public FacePartType partType;

    WhaleFace face;
    IndependentFlickerColor flicker;
    SpriteRenderer ren;
    public SCON scon;

    public bool getBackgroundColor;
    public bool leftEye;

    void Start()
    {
        face = GetComponentInParent<WhaleFace>();
        // Filling skips the SCON setup entirely and uses a SpriteRenderer drawn at order -1001.
        if (partType != FacePartType.Filling)
        {
            scon = GetComponentInChildren<SCON>();
            scon.SetSortingLayers(-500, 1);
            switch (partType)
            {
                case FacePartType.Skin:
                    RandomRotation();
                    // Skin overrides the default sorting from the line above.
                    scon.SetSortingLayers(-501, 1);
                    break;
                case FacePartType.Eye:
                    scon.AddAnimation("happy", 18, 6);
                    scon.AddAnimation("scared", 24, 6);
                    scon.AddAnimation("tired", 30, 6);
                    // Each animation is registered by name so JiggleAnim can switch to it with
                    // LoadAnimation.
                    scon.AddAnimation("idle", 12, 6);
                    scon.SetColors(Color.black);
                    if (leftEye)
                    {
                        // The left eye is mirrored on x, and JiggleAnim keeps that mirroring.
                        scon.SetScaleTarget(-1, 1, -1);
                        scon.SetScale(-1, 1);
                    }
                    // Only eyes and mouths register, so only they get LoadEmotion and Talk calls.
                    face.AddFacePart(this);
                    break;
                case FacePartType.Mouth:
                    scon.AddAnimation("open", 24, 6);
                    scon.AddAnimation("slit", 18, 6);
                    scon.AddAnimation("sad", 12, 6);
                    scon.AddAnimation("talking", 6, 6);
                    scon.AddAnimation("idle", 0, 6);
                    scon.SetColors(Color.black);
                    face.AddFacePart(this);
                    break;
                case FacePartType.Leg:
                    scon.LoadSprites("sprites");
                    scon.AddAnimation("idle", 182, 6);
                    scon.SetColors(Color.black);
                    break;
                case FacePartType.Zit:
                    // A static counter shared by all plates. Its parity alternates the animation
                    // between two sets six frames apart. If the counter becomes 3, riind is 6 and
                    // the idle animation starts at 48.
                    staticflipindex++;
                    flipindex = staticflipindex;
                    int riind = (flipindex % 2) * 6;
                    scon.LoadSprites("glyphs");
                    scon.AddAnimation("idle", 42 + riind, 6);
                    scon.SetColors(Color.black);
                    break;
                case FacePartType.Scar:
                    staticflipindex++;
                    flipindex = staticflipindex;
                    scon.SetScaleTarget(transform.localScale.x, transform.localScale.y, -1);
                    int rind = (flipindex % 2) * 6;
                    scon.LoadSprites("sprites");
                    scon.AddAnimation("idle", 170 + rind, 6);
                    scon.SetColors(Color.black);
                    break;
                default:
                    break;
            }

            // Shifts whatever sorting layer the part type ended up with by a further -500.
            scon.SetSortingLayers(scon.SortingLayer - 500, 1);
        }
        else
        {
            ren = GetComponent<SpriteRenderer>();
            ren.sortingOrder = -1001;
        }
        flicker = GetComponentInParent<IndependentFlickerColor>();

        // Every part starts on idle eyes and a happy mouth. Calls that don't match the part type
        // do nothing.
        IdleEyes();
        HappyMouth();
    }

    void Update()
    {
        if (partType != FacePartType.Filling)
        {
            if (getBackgroundColor)
            {
                Color backgrounder = Camera.main.backgroundColor;
                // Alpha is forced to 1 so the part stays opaque even if the background colour
                // isn't.
                backgrounder.a = 1f;
                scon.SetColors(backgrounder);
            }
            else
            {
                // Needs an IndependentFlickerColor on a parent; none is checked for.
                scon.SetColors(flicker.COLOR);
            }
        }
        else
        {
            ren.color = flicker.COLOR;
        }
    }

    static int staticflipindex = 0;
    int flipindex;
    /// <summary>
    /// The squash scale is applied only when the animation actually changes, so repeating the same
    /// expression doesn't jiggle again. x is negated for the left eye. The rotation is always reset
    /// to -1.5π.
    /// </summary>
    void JiggleAnim(string animname, float x = 1.2f, float y = 0.8f)
    {
        string anim = scon.ANIMNAME;
        scon.LoadAnimation(animname);
        if (anim != scon.ANIMNAME)
        {
            float xact = x;
            if (leftEye)
            {
                xact *= -1;
            }
            scon.SetScale(xact, y, -1);
        }
        scon.SetRotation(-Mathf.PI * 1.5f);
        scon.SetRotationTarget(-Mathf.PI * 1.5f);
    }

    void Flip()
    {
        scon.SetRotation(-Mathf.PI * 1.5f);
        scon.SetRotationTarget(-Mathf.PI * 1.5f);
    }

    /// <summary>
    /// Each call takes the next shared counter value. The rotation is that many quarter turns plus
    /// the local z angle converted from degrees to radians. A counter of 3 gives 1.5π plus the
    /// local angle.
    /// </summary>
    void RandomRotation(bool animsandshit = true)
    {
        staticflipindex++;
        flipindex = staticflipindex;
        if (animsandshit)
        {
            // The parity of the counter picks an idle animation starting at 0 or 6.
            scon.AddAnimation("idle", flipindex % 2 * 6);
        }
        float rot = flipindex * Mathf.PI * 0.5f;
        rot += transform.localRotation.eulerAngles.z * 0.0174533f;
        scon.SetRotation(rot);
        scon.SetRotationTarget(rot);
    }

    public void IdleEyes()
    {
        if (partType == FacePartType.Eye)
        {
            JiggleAnim("idle");
        }
    }

    public void HappyEyes()
    {
        if (partType == FacePartType.Eye)
        {
            JiggleAnim("happy");
        }
    }

    public void SadEyes()
    {
        if (partType == FacePartType.Eye)
        {
            // Sad eyes use the "scared" animation.
            JiggleAnim("scared");
            Flip();
        }
    }

    public void TiredEyes()
    {
        if (partType == FacePartType.Eye)
        {
            JiggleAnim("tired");
            Flip();
        }
    }

    public void TalkingMouth()
    {
        if (partType == FacePartType.Mouth)
        {
            JiggleAnim("talking");
        }
    }

    public void SlitMouth()
    {
        if (partType == FacePartType.Mouth)
        {
            JiggleAnim("slit", 0.95f, 1.1f);
        }
    }

    public void HappyMouth()
    {
        if (partType == FacePartType.Mouth)
        {
            // The happy mouth is the "idle" animation. Mouths stretch 0.95 by 1.1 instead of the
            // eyes' default 1.2 by 0.8.
            JiggleAnim("idle", 0.95f, 1.1f);
        }
    }

    public void SadMouth()
    {
        if (partType == FacePartType.Mouth)
        {
            JiggleAnim("sad", 0.95f, 1.1f);
        }
    }

    public void OpenMouth()
    {
        if (partType == FacePartType.Mouth)
        {
            JiggleAnim("open", 0.95f, 1.1f);
        }
    }
}
