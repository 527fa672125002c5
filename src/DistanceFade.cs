/*
 * Each frame sets a child SCON's flicker alpha from the nearest player's distance, fading across
 * one unit just inside twice the player's light radius.
 */
using UnityEngine;

public class DistanceFade : MonoBehaviour {

    private SCON scon;

	// Use this for initialization
	void Start () {
        scon = GetComponentInChildren<SCON>();
	}
	
	// Update is called once per frame
	void Update () {
        float f = GameControls.player.LIGHT.lightRadius*2f;
        float d = f - DistanceToPlayer();
        // Light radius 3: at 5.5 units alpha is 0.5, within 5 units it is 1, beyond 6 it is 0.
        float a = Mathf.Clamp01(d);

        scon.flicker.SetAlpha(a);
	}

    float DistanceToPlayer()
    {
        Vector2 t = transform.position;
        var p = GameControls.ClosestPlayer(t, false);
        if (p == null) { return 666f; }
        var pp = (Vector2)p.POSITION;
        var diff = t - pp;
        var m = diff.magnitude;
        return m;
    }
}
