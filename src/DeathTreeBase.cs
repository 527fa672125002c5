/*
 * Grows a tree of DeathTreeLimb instances from a prefab. With an empty blueprint it spawns one
 * limb aimed ten units up. Otherwise it rebuilds the tree from the parallel bp_ lists, where entry
 * k gives a limb's parent index, angle and length, and limbs listed in bp_heads get a
 * DeathTreeHead. Each build step recomputes depth and age from the root, and thickness is
 * recomputed at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathTreeBase : MonoBehaviour {

	private DeathTreeLimb selectedLimb;
	private List<DeathTreeLimb> limbs = new List<DeathTreeLimb>();
	private DeathTreeLimb root;

	public SCON scon;

	public SoundEffectsBank sfx;

	public GameObject limb_prefab;

	public List<int> bp_heads = new List<int>();
	public List<int> bp_parents = new List<int>();
	public List<float> bp_angles = new List<float>();
	public List<float> bp_lengths = new List<float>();


	void Start () {
		scon = GetComponentInChildren<SCON> ();
		sfx = gameObject.AddComponent <SoundEffectsBank> ();
		Reset ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void Reset(){
		limbs.Clear ();
		selectedLimb = null;
		if (bp_parents.Count == 0) {
			SpawnLimb (POSITION + Vector2.up * 10);
		} else {
			BuildBluePrint ();
		}
	}
	public Vector2 POSITION{
		get{ return transform.position;}
	}
	Vector2 MousePos{
		get{ return Camera.main.ScreenToWorldPoint (Input.mousePosition);}
	}
	void ClosestToMouse(){
		FindClosest (MousePos);
	}
	void FindClosest(Vector2 pos){
		// A linear scan over limb end points. With no limbs the selection stays as it was.
		int curd = -1;
		float dist = float.MaxValue;
		for (int i = 0; i < limbs.Count; i++) {
			Vector2 diff = limbs [i].ENDPOSITION;
			float d = (diff - pos).magnitude;
			if (d < dist) {
				curd = i;
				dist = d;
			}
		}
		if (curd > -1) {
			selectedLimb = limbs [curd];
		}
	}

	void SpawnLimb(Vector2 endpos, bool addblueprint = true){
		GameObject limb = (GameObject)Instantiate(limb_prefab);
		DeathTreeLimb dl = limb.GetComponent<DeathTreeLimb> ();
		dl.index = limbs.Count;
		// With no limb selected, the new limb becomes the root.
		if (selectedLimb == null) {
			root = dl;
			dl.SetRoot (this);
		} else {
			selectedLimb.AddChild (dl);
			dl.SetParent (selectedLimb, this);
		}
		dl.SetAim (endpos);
		// Only non-root limbs are written into the blueprint, and the new limb becomes the parent
		// of the next spawn.
		if (selectedLimb != null && addblueprint) {
			bp_parents.Add (selectedLimb.index);
			bp_angles.Add (dl.angleTarget);
			bp_lengths.Add (dl.length);
		}
		selectedLimb = dl;


		if(addblueprint)
			limbs.Add (dl);

		root.CalcDepth ();
		root.CalcAge ();
		root.CalcThickness ();
	}

	void BuildBluePrint(){
		// Each rebuild lowers the base by one unit.
		transform.position += Vector3.down;
		SpawnLimb (POSITION + Vector2.up);
		// The root points straight up (π/2) with length 1. The long cooldown holds off its
		// twitching.
		selectedLimb.SetAim (Mathf.PI * 0.5f, 1);
		selectedLimb.twitchCD.Reset (99999);

		int curhead = 0;

		bool done = false;
		int k = 0;

		while (!done) {
			if (bp_parents.Count > k) {
				int n = bp_parents [k];

				GameObject limb = (GameObject)Instantiate(limb_prefab);
				DeathTreeLimb dl = limb.GetComponent<DeathTreeLimb> ();

				// At step k the limbs list holds the root plus k limbs, so bp_parents[k] must be
				// at most k. The angle and length lists must be at least as long as bp_parents.
				limbs[bp_parents[k]].AddChild (dl);
				dl.SetParent (limbs[bp_parents[k]], this);
				dl.SetAim (bp_angles[k], bp_lengths[k]);
				dl.index = k;
				limbs.Add (dl);
				root.CalcDepth ();
				root.CalcAge ();
				// Heads are handed out in blueprint order until the spawner's head list runs out,
				// so the n-th head limb gets head n.
				if (bp_heads.Contains (k) && curhead < PlayerItemSpawner.inst.heads.Count) {
					DeathTreeHead dh = dl.gameObject.AddComponent<DeathTreeHead>();
					dh.index = curhead;
					curhead++;
				}
				k++;
			} else
				done = true;
			
		}

		root.CalcThickness ();
	}

}
