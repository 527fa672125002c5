/*
 * Each frame, sets the sprite's rotation to the parent transform's z angle plus 90 degrees and an
 * offset, in radians. The sprite either snaps to it or eases there.
 */
using UnityEngine;

public class DeathSpriteRotation : MonoBehaviour {

    SCON scon;
    public float offset;
    public bool instant;
	// Use this for initialization
	void Start () {
        scon = GetComponent<AnimationBrain>().scon;
    }
	
	// Update is called once per frame
	void Update () {
        float angle = transform.parent.rotation.eulerAngles.z + 90f + offset;

        if(instant)
        {
            scon.SetRotationFully(angle * Mathf.Deg2Rad);
        } else
        {
            scon.SetRotationTarget(angle * Mathf.Deg2Rad, 0.2f);
        }
	}
}
