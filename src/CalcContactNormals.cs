/*
 * Averages the contact normals of an ongoing collision and stores the angle of the reversed
 * average, in degrees, as the sibling SurfaceBrain's collisionRotation; wall mode folds horizontal
 * normals together.
 */
using UnityEngine;

public class CalcContactNormals : MonoBehaviour {

    SurfaceBrain surf;
    public bool wall;

	// Use this for initialization
	void Start () {
        surf = GetComponent<SurfaceBrain>();
	}

    private void OnCollisionStay2D(Collision2D c)
    {
        Vector2 len = Vector2.zero;
        for (int i = 0; i < c.contacts.Length; i++)
        {
            var o = c.contacts[i];
            len += o.normal;
        }
        len = len *(1f / c.contacts.Length);
        if (!wall)
        {
            surf.collisionRotation = Mathf.Atan2(-len.y, -len.x) * Mathf.Rad2Deg;
        }
        else
        {
            float add = 0f;
            // Example: an average normal of (1,0) gives Atan2(0,-1) = 180, plus 180 = 360.
            if (len.x > 0) { add = 180f; }
            surf.collisionRotation = Mathf.Atan2(-len.y, -len.x) * Mathf.Rad2Deg + add;
        }
    }
}
