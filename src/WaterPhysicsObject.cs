using UnityEngine;

/// <summary>
/// Colours a water area. Its alpha is forced to 1 and it is blended with the camera background at
/// 0.3 every frame. WaterPhysicsObject reads the result to tint things that enter.
/// </summary>
public class WaterBody : MonoBehaviour
{
    public Color color;
    SpriteRenderer ren;

    void Start()
    {
        ren = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        color.a = 1f;
        ren.color = COLBOT.BlendColors(color, Camera.main.backgroundColor, 0.3f);
    }

    public Color WaterColor()
    {
        return ren.color;
    }
}

/// <summary>
/// Gives a physics object water behaviour through a small child trigger circle made by
/// CreateWaterCollider. It counts how many water-tagged colliders overlap it. On the first one it
/// saves weight and max speed, swaps in lighter values and cuts velocity. When the count drops to
/// zero it restores them. While submerged, Update caps speed and FixedUpdate damps horizontal
/// motion.
/// </summary>
public class WaterPhysicsObject : MonoBehaviour
{
    PhysicsObject phys;
    MaxVelocity maxvel;
    CircleCollider2D circ;
    SCON scon;

    bool inWater;
    float waterWeight;
    /// <summary>
    /// Overlapping water volumes are counted, so moving between two touching bodies does not
    /// trigger an exit.
    /// </summary>
    int waterbodies;
    float weight;
    float savedMaxVel;

    public bool slowInWater = true;

    public bool INWATER
    {
        get
        {
            return inWater;
        }
    }

    public float WATERWEIGHT
    {
        get
        {
            return waterWeight;
        }
        set
        {
            waterWeight = value;
        }
    }

    void Update()
    {
        if (inWater && slowInWater)
        {
            Vector2 v = phys.VELOCITY;
            // Horizontal speed is held to ±4. Upward speed is capped at 5, and sinking is left
            // alone.
            v.x = Mathf.Clamp(v.x, -4f, 4f);
            if (v.y > 0f)
                v.y = Mathf.Clamp(v.y, 0f, 5f);
            phys.VELOCITY = v;
        }
    }
    void FixedUpdate()
    {
        if (inWater)
        {
            Vector2 v = phys.VELOCITY;
            // Removes 2% of horizontal speed per physics step.
            v.x *= 0.98f;
            phys.VELOCITY = v;
        }
    }

    void OnTriggerExit2D(Collider2D c)
    {
        if (c.gameObject.tag == "Water")
        {
            waterbodies--;
            if (inWater && waterbodies <= 0)
                OutOfWater();
        }
    }

    void OnTriggerEnter2D(Collider2D c)
    {
        if (c.gameObject.tag == "Water")
        {
            waterbodies++;
            if(!inWater && waterbodies <= 1)
            {
                // Expects every water-tagged collider to have a WaterBody component.
                Color col = c.gameObject.GetComponent<WaterBody>().WaterColor();
                if (scon.FLICKER != null)
                    scon.FLICKER.SetModifierColor(col, 0.3f);
                else
                    scon.SetColors(COLBOT.BlendColors(col, scon.GetColor(0), 0.5f), -1);
                GoInWater();
            }  
        }
    }

    void GoInWater()
    {
        print("inwaterr");
        weight = phys.weight;
        savedMaxVel = maxvel.maxVel;
        maxvel.maxVel = 2f;
        phys.SetWeight(waterWeight);
        Vector2 v = phys.VELOCITY;
        v.x *= 0.25f;
        // Falling speed keeps 10% and rising speed keeps 60%, so a dive is braked much harder than
        // a jump out.
        v.y = v.y < 0f ? v.y * 0.1f : v.y * 0.6f;
        phys.VELOCITY = v;
        inWater = true;
    }

    public void OutOfWater()
    {
        print("outttt of water");
        // Resetting the count lets callers force an exit even while still overlapping water.
        waterbodies = 0;
        phys.GROUNDED = false;
        phys.SetWeight(weight);
        maxvel.maxVel = savedMaxVel;
        // Doubles the velocity on leaving, which gives a boost out of the surface.
        phys.VELOCITY *= 2f;
        inWater = false;
    }

    public static WaterPhysicsObject CreateWaterCollider(GameObject subject)
    {
        GameObject obj = new GameObject("water collider");
        obj.transform.parent = subject.transform;
        obj.transform.localPosition = Vector2.zero;
        WaterPhysicsObject water = obj.AddComponent<WaterPhysicsObject>();
        water.scon = subject.GetComponentInChildren<SCON>();
        water.phys = subject.GetComponent<PhysicsObject>();
        // Water weight defaults to a third of the normal weight and can be changed through
        // WATERWEIGHT before entering.
        water.waterWeight = water.phys.weight * 0.3333f;
        water.maxvel = subject.GetComponent<MaxVelocity>();
        if(water.maxvel == null)
        {
            water.maxvel = subject.AddComponent<MaxVelocity>();
            // A body with no speed cap gets one set to 99999, which saved and restored as the
            // limit outside water.
            water.maxvel.maxVel = 99999f;
        }
        water.savedMaxVel = water.maxvel.maxVel;
        water.circ = obj.AddComponent<CircleCollider2D>();
        water.circ.radius = 0.1f;
        // The child sits on layer 18 with a 0.1 radius, so only its centre point detects water.
        obj.layer = 18;
        return water;
    }
}
