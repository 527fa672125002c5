/*
 * Handles one segment of the tree. Each frame it eases its angle toward angleTarget plus any turn
 * of its parent since attachment plus a random twitch. It then moves its start to the parent's
 * end, or to the base for the root, and updates the sprite. Depth, age and thickness are computed
 * recursively from the root through the static maxtreedepth, so CalcDepth must run before CalcAge.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathTreeLimb : MonoBehaviour {

	public SCON scon;

	private DeathTreeBase treebase;
	private DeathTreeLimb parent;
	/// <summary>
	/// Shared by every limb and reset by each public CalcDepth.
	/// </summary>
	private static int maxtreedepth;
	List<DeathTreeLimb> children = new List<DeathTreeLimb>();

	public Cooldown twitchCD;
	public float length, angleTarget, angle, parentangle, twitchtarget, twitch;
	public int index;

	private float thickness;
	private int age;
	private int depth;
	private bool thicknessmod;
	private int lookdir = 1;

	void Awake () {
		scon = GetComponentInChildren<SCON> ();
		thickness = 1;
		twitchCD = new Cooldown (1, false);
		scon.AddAnimation ("idle", 0, 6, true);
		scon.AddAnimation ("thin", 12, 6, true);

		if (index % 2 == 0)
			lookdir = -1;
	}

	void Update () {
		if (!GameControls.PAUSED) {
			// The local holds the parent's current angle, while the field keeps the parent's
			// target at attachment. E.g. a target of 1.0 and a current angle of 1.2 turn this limb
			// by +0.2.
			float parentangle = 0;
			if (parent != null) {
				parentangle = parent.angle;
			}

			twitchCD.Count ();
			// Every 10–20 s a twitch of up to ±0.15 rad is chosen, which then decays toward zero.
			if (twitchCD.DONE) {
				twitchtarget = Random.Range (-0.15f, 0.15f);
				twitchCD.Reset (Random.Range(10f, 20f));
			}
			twitch = Mathf.Lerp (twitch, twitchtarget, 16 * Time.deltaTime);
			twitchtarget = Mathf.Lerp (twitchtarget, 0, 6 * Time.deltaTime);

			angle = Mathf.LerpAngle (angle, angleTarget + (parentangle - this.parentangle) + twitch, 6 * Time.deltaTime);
			if (parent != null) {
				POSITION = parent.ENDPOSITION;
			} else {
				POSITION = treebase.POSITION;
			}
			// A negative lookdir mirrors the sprite. Its height is 0.77 of the limb length.
			scon.SetScaleFully (thickness * lookdir, length * 0.77f);
			scon.SetRotationTarget (DIR, 0.2f);
			scon.SetSpritePositions (new Vector2 (0, length * 0.5f));
			scon.SetColors (treebase.scon.GetColor (0));
		}
	}
	public void SetParent(DeathTreeLimb parent, DeathTreeBase b){
		this.parent = parent;
		transform.SetParent (parent.transform);
		POSITION = parent.ENDPOSITION;
		treebase = b;
		parentangle = parent.angleTarget;

	}
	public void SetRoot(DeathTreeBase b){
		treebase = b;
	}
	public void SetAim(Vector2 endpos, float mod = 1){
		Vector2 dir = (endpos - POSITION).normalized * mod;
		angleTarget = Mathf.Atan2 (dir.y, dir.x);
		// Starting from a random angle makes a new limb swing into place. Its length is clamped to
		// 0.5–1.
		angle = Random.Range (0f, 6.28f);
		length =Mathf.Clamp((endpos - POSITION).magnitude, 0.5f, 1);
	}
	public void SetAim(float angle, float length){
		// This overload sets the current angle too, so blueprint limbs start in place.
		this.angle = angleTarget = angle;
		this.length = length;
	}


	Vector2 POSITION{
		get{ return transform.position;}
		set{ transform.position = value;}
	}
	public Vector2 ENDPOSITION{
		get{ return POSITION + DIR * length;}
	}
	Vector2 DIR{
		get{ return new Vector2 (Mathf.Cos (angle), Mathf.Sin (angle));}
	}
	Vector2 DIRTARGET{
		get{ return new Vector2 (Mathf.Cos (angleTarget), Mathf.Sin (angleTarget));}
	}
	public void AddChild(DeathTreeLimb t){
		children.Add (t);
		scon.LoadAnimation ("idle");
	}
	public void CalcDepth(){
		maxtreedepth = 0;
		CalcDepth (0);
	}
	void CalcDepth(int d){
		depth = d;
		foreach(DeathTreeLimb g in children)
			g.CalcDepth (d + 1);
		if (maxtreedepth < depth)
			maxtreedepth = depth;
	}
	public void CalcAge(){
		// Measured from the deepest level, e.g. with a max depth of 3 a limb at depth 1 gets age
		// 2.
		age = maxtreedepth - depth;
		foreach (DeathTreeLimb g in children)
			g.CalcAge ();
	}
	public void CalcThickness(){
		thicknessmod = false;
		// All limbs are reset on the way down, then each leaf walks up to the root adding t ×
		// 0.075 + 0.1, capped at 1. thicknessmod lets only the first chain to reach a limb add.
		// E.g. a leaf gets 0.175, its parent 0.25 and the next limb up 0.325.
		thickness = 0;
		if (children.Count > 0) {
			foreach (DeathTreeLimb d in children) {
				d.CalcThickness ();
			}
		} else {
			CalcThickness (1);
		}
	}
	void CalcThickness(int t){
		if(thicknessmod){
			thickness = thickness;
		}else{
			thickness += t * 0.075f + 0.1f;	
		}
		if (thickness > 1)
			thickness = 1;
		thicknessmod = true;


		if(parent != null)
			parent.CalcThickness (t + 1);
	}
	Vector2 AddAngle (Vector2 v, float a ){
		a *= 0.017452f; // 1 degree in radians
		float o = Mathf.Atan2 (v.y, v.x);
		return new Vector2 (Mathf.Cos (a + o), Mathf.Sin (a + o));
	}
}
