/*
 * Counts the water triggers a small child collider overlaps, switching its owner's PlatformerBrain
 * into swimming on the first entry and back when the count reaches zero. GoInWater saves walking
 * values into fields and scales them down; OutOfWater restores those saved fields, so it relies on
 * GoInWater having run first. CreateWaterCollider builds and wires the component.
 */
using UnityEngine;

public class WaterSwimmer : MonoBehaviour {

    public MaxVelocity maxvel;

    public int waterbodies;
    private SCON scon;

    private PlatformerBrain plat;
    private CircleCollider2D circ;

    public bool INWATER { get { return inWater; } }
    public bool ONWATERGROUND { get { return inWater && plat.grounded; } }
    public float WATERWEIGHT { get { return waterWeight; } set { waterWeight = value; } }

    private bool inWater;
    private float waterWeight, weight, walkspeed, jumpspeed, vel;
    bool wallsliding;

    private void Update()
    {
        if (inWater)
        {
            plat.GROUNDED = true;   //treat everything under water as ground
        }
    }

    private void OnTriggerExit2D (Collider2D c)
    {
        if (c.tag == "Water")
        {
            waterbodies-- ;
            // Kept at or above zero so an unmatched exit cannot leave the count negative.
            if (waterbodies < 0) { waterbodies = 0; }
            
            if (inWater)
            {
                if (waterbodies <= 0)
                {
                    OutOfWater();
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.tag == "Water")
        {
            if (waterbodies < 0)
            {
                waterbodies = 0;
            }
            waterbodies++;
            var col = c.gameObject.GetComponent<WaterBody>().WaterColor();
            // Every entered body tints the sprite with its color, even when already in water.
            scon.FLICKER.SetModifierColor(col, 0.3f);

            if (!inWater)
            {
                // After the increment this holds only for the first body, so overlapping bodies do
                // not overwrite the saved values with scaled ones.
                if (waterbodies <= 1) { 
                    GoInWater();
                }
            }
        }
    }

    private void GoInWater()
    {
        if(maxvel != null)
        {
            vel = maxvel.maxVel;
            maxvel.maxVel = vel * 0.5f;
        }

        weight = plat.weight;
        jumpspeed = plat.jumpheight;
        wallsliding = plat.canwallslide;
        walkspeed = plat.movespeed;

        plat.canwallslide = false;
        plat.movespeed = walkspeed * 0.75f;
        plat.jumpheight = jumpspeed * 0.5f;
        plat.weight = waterWeight;
        var v = plat.VELOCITY;
        v.x *= 0.25f;
        // Falling keeps a tenth, rising keeps 60%: -10 becomes -1, while 10 becomes 6.
        v.y = (v.y < 0) ? v.y * 0.1f : v.y*0.6f;
        plat.VELOCITY = v;
        inWater = true;
    }

    public void OutOfWater()
    {
        plat.GROUNDED = false;
        plat.CANDOUBLEJUMP = true;
        plat.weight = weight;
        plat.jumpheight = jumpspeed;
        plat.canwallslide = wallsliding;
        plat.movespeed = walkspeed;

        if (maxvel != null)
        {
            maxvel.maxVel = vel;
        }
        // Leaving doubles velocity; the count is zeroed and the tint reset.
        plat.VELOCITY = plat.VELOCITY * 2f;
        inWater = false;
        waterbodies = 0;
        scon.FLICKER.SetModifierColor(Color.black, -1f);
    }

    public static WaterSwimmer CreateWaterCollider(GameObject subject)
    {
        GameObject newGO = new GameObject("water collider");
        newGO.transform.parent = subject.transform;
        newGO.transform.localPosition = Vector2.zero;
        WaterSwimmer ws = newGO.AddComponent<WaterSwimmer>();
        ws.plat = subject.GetComponent<PlatformerBrain>();
        // A third of the weight read at creation, used as weight while swimming.
        ws.waterWeight = ws.plat.weight * 0.3333f;
        ws.maxvel = subject.GetComponent<MaxVelocity>();
        ws.circ = newGO.AddComponent<CircleCollider2D>();
        // Radius 0.1 at local zero, so water state changes when the owner's center crosses a water
        // edge.
        ws.circ.radius = 0.1f;
        newGO.layer = 18;
        ws.scon = ws.plat.gameObject.GetComponentInChildren<SCON>();
        return ws;
    }
}
