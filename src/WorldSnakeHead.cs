/*
 * Builds and drives a chain of WorldSnakeLimb segments hanging from this head. Start registers
 * animations and randomizes facing and sine phase. Reset then spawns a root limb or rebuilds the
 * chain from the bp_parents/bp_angles blueprint, and snakeLength can extend it downward. SpawnLimb
 * attaches each new limb to selectedLimb, records it in the blueprint, and recomputes depth and
 * age from root. Each frame the head sits at POSITIONTARGET plus a small wobble. Limbs read
 * sinecounter, wiggleAmount, wrangling and maxSnakeDepth from the head to animate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldSnakeHead:MonoBehaviour
{
		public SCON scon;

		/// <summary>
		/// Blueprint: entry i holds the index of the parent of limb i+1, and bp_angles[i] holds
		/// that limb's target angle. The root has no entry.
		/// </summary>
		public List<int> bp_parents = new List<int> ();
		public List<float> bp_angles = new List<float> ();

		public GameObject limb_prefab;
		public float wiggleAmount = 0.5f;

		public int lookdir = 1;

		/// <summary>
		/// When positive, Start appends this many straight-down limbs after Reset.
		/// </summary>
		public int snakeLength = -1;
		public bool wrangling;

		public bool reversedSnake = false;

		/// <summary>
		/// Deepest limb depth, rewritten by WorldSnakeLimb.CalcDepth; limbs scale their sway by
		/// depth relative to it.
		/// </summary>
		public int maxSnakeDepth;

		public float sinecounter = 0f;

		WorldSnakeLimb selectedLimb;
		public List<WorldSnakeLimb> limbs = new List<WorldSnakeLimb> ();

		WorldSnakeLimb root;

		Vector2 positionTarget;
		Vector2 offset;
	
		bool s;

		public Vector2 POSITION {
				get {
						return transform.position;
				}
		}

		public Vector2 POSITIONTARGET {
				get {
						return positionTarget;
				}

				set {
						positionTarget = value;
				}
		}

		Vector2 MousePos {
				get {
						return Camera.main.ScreenToWorldPoint (Input.mousePosition);
				}
		}

		/// <summary>
		/// Shows the butt animation at 0.75 width on the head. Any limb currently on butt or head
		/// switches to the head animation. positionTarget drops by one unit.
		/// </summary>
		public void Reverse(){
				positionTarget += Vector2.down;
				reversedSnake = true;
				scon.LoadAnimation ("butt",true);
				scon.SetScaleFully (lookdir*0.75f, 1f);
				scon.SetSpritePositions (new Vector2 (0f, 0.35f));
				foreach(WorldSnakeLimb w in limbs){
						if (w.ISBUTT) {
								w.scon.LoadAnimation ("head", true);
						}
				}
		}
	
		private void Start ()
		{
				scon = GetComponentInChildren<SCON> ();

				scon.AddAnimation ("butt", 44, 6);
				scon.AddAnimation ("swallow", 6, 13);
				scon.AddAnimation ("idle", 0, 6);
				scon.SetSpritePositions (new Vector2 (0f, 1f));

				scon.SetDeltaTimeUnscaled (true);

				// A random phase keeps separate snakes from swaying in step.
				sinecounter = Random.Range (-9999f, 8888f);
				positionTarget = transform.position;

				if (Random.Range (0, 100) < 50) {
						lookdir *= -1;
				}

				// Must run before CreateDownwardsBody, which reads limbs[limbs.Count - 1].
				Reset ();

				if (snakeLength > 0) {
						CreateDownwardsBody (0f, snakeLength);
				}

				if (reversedSnake) {
						Reverse ();
				}
		}
	
		private void Update ()
		{
				//point the head along its angle
				if (limbs.Count > 0) {
						float lookDir = -1;
						// Heading comes from the first limb's SCON rotation, and lookDir -1 turns
						// it around. For example, a limb rotation of (0,-1) gives a head target of
						// (0,1).
						float ang2 = Mathf.Atan2 (limbs [0].scon.ROTATION.y, limbs [0].scon.ROTATION.x);
						Vector2 headForward = new Vector2 (Mathf.Cos (ang2), Mathf.Sin (ang2));
						scon.SetRotationTarget (headForward * lookDir);
				}

				// Wobble of radius 0.1 whose two axes use slightly different frequencies.
				offset = new Vector2 (Mathf.Sin (sinecounter * 0.3124124f), Mathf.Cos (sinecounter * 0.3412432f)) * 0.1f;

				transform.position = positionTarget + offset;

				// Unscaled time keeps the sway moving while timeScale is 0; it stops only while
				// paused.
				if (!GameControls.PAUSED) {
						sinecounter += Time.unscaledDeltaTime;
				}
		}

		/// <summary>
		/// Appends length limbs to the current tail. Each is re-aimed at -PI/2 + twist, and twist
		/// eases toward PI/2 by turnmod per limb. With 0.075 the second limb sits at -PI/2 + 0.118
		/// and the tail bends toward horizontal; with 0 it hangs straight down.
		/// </summary>
		public void CreateDownwardsBody (float turnmod = 0.075f, int length = 50)
		{
				float twist = 0f;
				for (int i = 0; i < length; i++) {
						int lastIndex = limbs.Count - 1;
						selectedLimb = limbs [lastIndex];
						SpawnLimb (limbs [lastIndex].ENDPOSITION + Vector2.down * 10f);
						selectedLimb.SetAim (-Mathf.PI / 2f + twist);

						twist = Mathf.Lerp (twist, Mathf.PI / 2f, turnmod);
				}
		}

		/// <summary>
		/// Needs selectedLimb set. It re-aims that limb straight up, turns the head to face down,
		/// doubles its sprite offset, then appends 50 limbs bending from PI/2 toward PI.
		/// </summary>
		public void CreateUpwardsBody (float turnmod = 0.075f)
		{
				selectedLimb.SetAim (Mathf.PI / 2f);
				scon.SetRotationFully (Vector2.down);
				scon.SetSpritePositions (scon.SpritePosition (0) * 2f);
				float twist = 0f;
				for (int i = 0; i < 50; i++) {
						int lastIndex = limbs.Count - 1;
						selectedLimb = limbs [lastIndex];
						SpawnLimb (limbs [lastIndex].ENDPOSITION + Vector2.up * 10f);
						selectedLimb.SetAim (Mathf.PI / 2f + twist);

						twist = Mathf.Lerp (twist, Mathf.PI / 2f, turnmod);
				}
		}

		/// <summary>
		/// With no blueprint, the root is spawned and its upward aim point is at once replaced by
		/// -PI/2.
		/// </summary>
		void Reset ()
		{
				limbs.Clear ();
				selectedLimb = null;
				//initialize head
				if (bp_parents.Count == 0) {
						SpawnLimb (POSITION + Vector2.up * 10f);
						selectedLimb.SetAim (-Mathf.PI / 2);
				} else {
						BuildBluePrint ();
				}
		}

		void ClosestToMouse ()
		{
				FindClosest (MousePos);
		}

		/// <summary>
		/// Linear scan over ENDPOSITION; with no limbs, selectedLimb stays unchanged.
		/// </summary>
		void FindClosest (Vector2 pos)
		{
				int selectedIndex = -1;
				float shortestDist = float.MaxValue;
				for (int i = 0; i < limbs.Count; i++) {
						//we'll look at the "endpos" closest to mouse
						Vector2 lpos = limbs [i].ENDPOSITION;
						float dist = (lpos - pos).magnitude;
						if (dist < shortestDist) {
								selectedIndex = i;
								shortestDist = dist;
						}
				}
				if (selectedIndex > -1) {
						selectedLimb = limbs [selectedIndex];
				}
		}

		/// <summary>
		/// The first limb spawned while selectedLimb is null becomes root. index is the count
		/// before adding, so it matches the list position only when addblueprint is true.
		/// </summary>
		public void SpawnLimb (Vector2 endpos, bool addblueprint = true)
		{
				GameObject l = (Instantiate (limb_prefab) as GameObject);
				WorldSnakeLimb wl = l.GetComponent<WorldSnakeLimb> ();
				wl.index = limbs.Count;

				if (selectedLimb == null) {
						root = wl;
						wl.SetRoot (this);
				} else {
						selectedLimb.AddChild (wl);
						wl.SetParent (selectedLimb, this);
				}

				// For a child, SetParent has already moved it to the parent's end, so the aim is
				// measured from there.
				wl.SetAim (endpos);
				//shitty blueprinting
				if (selectedLimb != null && addblueprint) {
						bp_parents.Add (selectedLimb.index);
						bp_angles.Add (wl.angleTarget);
				}
				selectedLimb = wl;

				if (addblueprint) {
						limbs.Add (wl);//add it here, so that we don't create duplicate limbs from the blueprint
				}

				root.CalcDepth ();
				root.CalcAge ();
		}

		/// <summary>
		/// The single root pass is also the last pass, so the root is added to limbs. Blueprint
		/// entries then attach to limbs[bp_parents[i]], so each parent index must be at most i.
		/// </summary>
		void BuildBluePrint ()
		{
				//build that snake back
				int initLimbsNumber = 1;
				for (int i = 0; i < initLimbsNumber; i++) {
						SpawnLimb (POSITION + Vector2.down * 20, i == initLimbsNumber - 1);
						selectedLimb.SetAim (-Mathf.PI / 2);
				}
				for (int i = 0; i < bp_parents.Count; i++) {
						GameObject l = (Instantiate (limb_prefab) as GameObject);
						WorldSnakeLimb wl = l.GetComponent<WorldSnakeLimb> ();
						limbs [bp_parents [i]].AddChild (wl);
						wl.SetParent (limbs [bp_parents [i]], this);
						wl.SetAim (bp_angles [i]);
						wl.index = limbs.Count;
						limbs.Add (wl);

						root.CalcDepth ();
						root.CalcAge ();
				}

		}

		#region behaviours

		public void Swallow ()
		{
				StartCoroutine ("SwallowCR");
		}

		IEnumerator SwallowCR ()
		{
				// A reversed snake keeps its butt animation and only waits; otherwise swallow
				// plays once without looping.
				if (!reversedSnake) {
						scon.LoadAnimation ("swallow", false);
						scon.LOOPING = false;
				}
				// Polls at each end of frame. Start set the SCON to unscaled delta time, so the
				// animation still advances while the doorway holds timeScale at 0.
				while (!scon.ONLASTFRAME) {
						yield return new WaitForEndOfFrame ();
				}

				// The bump goes to the last limb of a reversed snake, or to the first limb
				// otherwise.
				if (reversedSnake) {
						limbs [limbs.Count - 1].Bump (false);
				} else {
						scon.LoadAnimation ("idle", true);
						scon.LOOPING = true;
						limbs [0].Bump (false);
				}


		}


		#endregion
}
