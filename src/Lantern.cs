/*
 * Shows a faint placeholder sprite only while debugging and, when moving is set, floats the object
 * around its start position.
 */
using System;
using UnityEngine;

public class Lantern : MonoBehaviour {
	public bool moving;
	private Vector2 startpos;
	private float mod;

	void Start () {
		SpriteRenderer r=gameObject.GetComponent<SpriteRenderer>();
		r.color=new Color(1,1,1,0.1f);
		startpos=transform.position;
		mod=UnityEngine.Random.Range(1f,2f);

		if (!GameControls.DEBUGGING)
			Destroy(gameObject.GetComponent<SpriteRenderer>());
	}
	

	void Update () {
		if (moving){
			Vector2 v=transform.position;
				// Position is rebuilt from startpos each frame: a (sin, cos) vector times a slow
				// sin envelope times 2 stays within about 2.83 units; mod in 1..2 varies speeds
				// per lantern, and real time ignores timeScale.
				v=startpos+new Vector2( Mathf.Sin(Time.realtimeSinceStartup*0.94912493f*mod), Mathf.Cos(Time.realtimeSinceStartup*0.841295f*mod) )*Mathf.Sin(Time.realtimeSinceStartup*0.3381939f*mod)*2;
			transform.position=v;
		}
	}
}
