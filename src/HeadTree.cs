/*
 * Grows nine roots as TailBodyPart chains from this object and, every LateUpdate, re-aims them in
 * a fan around the PlatformerBrain position, tinting each toward the background. Start must run
 * first, since it fills roots and sets up scon, both of which LateUpdate reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeadTree : MonoBehaviour {

	private PlatformerBrain plat;
	private SCON scon;
	private List<TailBodyPart>roots;

	void Start () {
		plat=GetComponent<PlatformerBrain>();
		scon=GetComponentInChildren<SCON>();
		scon.SetupScon("bigsprites",-1000, 1, 16, 1, 1);

		scon.AddAnimation("idle",16,6,true);
		scon.SetRotationTarget(new Vector2(0,1),0.2f );
		scon.SetRotation(new Vector2(0,1),180);

		roots=new List<TailBodyPart>();

		// Nine iterations (i from -4 to 4) give nine roots, each started about 30 units below with
		// random jitter; the int Range yields lengths 10 to 14.
		for (int i=-4; i<=4; i++){
			Vector2 v=transform.position + (Vector3.down+UnityEngine.Random.insideUnitSphere*0.5f)*30;
			int l=UnityEngine.Random.Range(10,15);
			roots.Add( TailBodyPart.CreateBody(gameObject, v, TailBodyPart.BodyPartTypes.TreeRoot, l , UnityEngine.Random.Range(0.5f,0.8f)));
		}
	}

	void LateUpdate () {
		var c=scon.GetColor(0);
		float angleincrement=3.14f/roots.Count;
		float angle=0;
		// Same -4..4 loop as Start, so roots[i+4] indexes 0..8; angle steps by 3.14/9 ≈ 0.349, so
		// the first root has angle 0.349 and rvec before normalizing is (0.940, 1.5-0.4+0.342 =
		// 1.442).
		for (int i=-4; i<=4; i++){
			angle+=angleincrement;
			// Blend grows with distance from the middle root: i=0 gives 0, i=±4 gives 4/9 ≈ 0.44.
			float h=Mathf.Abs(1f*i/roots.Count);
			Vector2 rvec=new Vector2( Mathf.Cos(angle), 1.5f-Mathf.Abs(i)*0.1f + Mathf.Sin(angle)).normalized;
			roots[i+4].UpdateBody(plat.POSITION-rvec*0.25f, -rvec , GameControls.god.BlendWithBackgroundBalanced(c,h));
		}
	}

	private Color ShadedColor(Color c, int index, int max){
		Color a=c;
		return a;
	}


}
