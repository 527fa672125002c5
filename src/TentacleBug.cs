/*
 * Aims the DTentacle at the player while this enemy is on screen and the player isn't wrecked,
 * clears its target otherwise, and copies the flicker colour onto the sprite every frame.
 */
using UnityEngine;

public class TentacleBug : MonoBehaviour {

    DTentacle ten;
    SCON scon;
    IndependentFlickerColor flicker;
    // Use this for initialization
    void Start () {
        ten = GetComponent<DTentacle>();
        scon = GetComponentInChildren<SCON>();

        scon.AddAnimation("run", 48, 6, true);
        scon.AddAnimation("idle", 42, 6, true);
        scon.SetScaleFully(1, 1);

        flicker = GetComponent<IndependentFlickerColor>();
	}
	
	// Update is called once per frame
	void Update () {
	    if(CAM.ONSCREEN(transform.position, Vector2.one) && !GameControls.player.WRECKED)
        {
            ten.target = GameControls.player.transform;
        }
        else
        {
            ten.target = null;
        }
        scon.SetColors(flicker.COLOR, -1);
    }
}
