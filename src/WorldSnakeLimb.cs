/*
 * One segment of a world snake chain. Each unpaused frame it eases its angle toward angleTarget
 * plus the parent's turn since attachment, a random twitch and a depth-phased sine, damped by
 * wiggle. It then snaps to the parent's ENDPOSITION, or to the head for the root, and points its
 * SCON along the result. Depth and age come from recursive walks that WorldSnakeHead starts at the
 * root.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldSnakeLimb : MonoBehaviour
{
		WorldSnakeBumpBehaviour bump;
		public SCON scon;

		public WorldSnakeHead head;
		public WorldSnakeLimb parent;
		public List<WorldSnakeLimb> children = new List<WorldSnakeLimb> ();
		public Cooldown twitchCD;

		public float angleTarget;
		public float angle;
		/// <summary>
		/// The parent's angleTarget at attachment. tang - parentangle is how far the parent has
		/// turned since, so children bend with it.
		/// </summary>
		public float parentangle;

		public float twitchtarget;
		public float twitch;
		public float wiggle;

		public int index;
		int age;
		int depth;

		public int lookdir = 1;

		Vector2 DIR {
				get {
						return new Vector2 (Mathf.Cos (angle), Mathf.Sin (angle));
				}
		}

		Vector2 DIRTARGET {
				get {
						return new Vector2 (Mathf.Cos (angleTarget), Mathf.Sin (angleTarget));
				}
		}

		/// <summary>
		/// Every limb is one unit long, since DIR is a unit vector.
		/// </summary>
		public Vector2 ENDPOSITION {
				get {
						return POSITION + DIR;
				}
		}

		Vector2 POSITION {
				get {
						return transform.position;
				}

				set {
						transform.position = value;
				}
		}

		public bool ISBUTT{
				get{
						return scon.ANIMNAME == "butt" || scon.ANIMNAME=="head";
				}
		}

		/// <summary>
		/// Rate for the angle lerp. It starts at 60 and falls 10 per scaled second to a floor of 6,
		/// reached after 5.4 s, so new limbs settle fast and then move loosely.
		/// </summary>
		float zzz = 60f;

		public void Bump (bool stopWiggle = false)
		{
				bump.Bump (stopWiggle);
		}

		private void Awake ()
		{
				bump = GetComponent<WorldSnakeBumpBehaviour> ();
				scon = GetComponentInChildren<SCON> ();
				twitchCD = new Cooldown (0.1f, false);
		
				//set the scon
				int animtooffsety = 20 + Random.Range (0, 4) * 6;
				// idle starts at one of 20, 26, 32 or 38.
				scon.AddAnimation ("idle", animtooffsety, 6);
				scon.AddAnimation ("head", 0, 6);
				scon.AddAnimation ("headswallow", 6, 13);
				scon.AddAnimation ("butt", 44, 6);

				// Awake runs inside Instantiate, before index is assigned, so this reads the
				// prefab's index.
				if (index % 2 == 0) {
						lookdir = -1;
				}
				scon.SetScaleFully (0.75f * lookdir, 1f);
				scon.SetDeltaTimeUnscaled (true);
		}
	
		private void Update ()
		{
				if (!GameControls.PAUSED) {
						float dt = Time.unscaledDeltaTime;
						float tang = 0f;
						//twitch!
						if (parent != null) {
								tang = parent.angle;
								wiggle = Mathf.LerpAngle (wiggle, parent.wiggle, 4 * dt);
						} else {
								wiggle = Mathf.LerpAngle (wiggle, head.wrangling ? 0 : 1, 12 * dt);
						}
						twitchCD.Count ();
						if (twitchCD.DONE) {
								// Twitch strength grows with depth; a depth-4 limb picks within
								// ±0.5, then resets the cooldown to a random 5–10.
								float mag = 0.3f + 0.05f * depth;
								twitchtarget = Random.Range (-mag, mag);
								twitchCD.Reset (Random.Range (5f, 10f));
						}

						// twitch chases a target that itself decays to 0, so each twitch rises and
						// fades.
						twitch = Mathf.Lerp (twitch, twitchtarget, 1 * dt);
						twitchtarget = Mathf.Lerp (twitchtarget, 0, 1 * dt);

						// Amplitude is 0.25 plus depth/maxSnakeDepth × 0.5, clamped at PI/4, so
						// the deepest limb gets 0.75. Phase lags 0.63 rad per depth level.
						float sineInfluence = Mathf.Clamp ((depth + 0.01f) / (head.maxSnakeDepth + 0.01f) * 0.5f, 0f, 0.25f * Mathf.PI);
						float sine = Mathf.Sin (head.sinecounter - depth * 0.63f) * (0.25f + sineInfluence);

						float multiplier = (zzz * dt);
						angle = Mathf.LerpAngle (angle, angleTarget + (tang - parentangle + ((twitch + sine) * head.wiggleAmount)), multiplier);
						if (zzz > 6f) {
								zzz -= Time.deltaTime * 10;
						} else {
								zzz = 6;
						}
						// wiggle 1 keeps the swayed angle; wiggle 0 snaps straight to angleTarget.
						angle = Mathf.LerpAngle (angle, angleTarget, 1f - wiggle);
						if (ISBUTT) {
								angle = tang;
						}

						if (parent != null) {
								POSITION = parent.ENDPOSITION;
						} else {
								POSITION = head.POSITION;
						}

						//the limb rotation
						scon.SetRotationFully (DIR);
						//the limb position
						if (head.reversedSnake && ISBUTT) {
								// A reversed snake's butt or head limb uses offset 1 instead of
								// 0.5.
								scon.SetSpritePositions (new Vector2 (0f, 1f));
						} else {
								scon.SetSpritePositions (new Vector2 (0f, 0.5f));
						}
				}
		}

		private void LateUpdate ()
		{
				scon.SetColors (head.scon.GetColor ());
		}

		/// <summary>
		/// In a reversed snake, each new child shows the head animation at full width instead of
		/// Awake's 0.75.
		/// </summary>
		public void SetParent (WorldSnakeLimb parent, WorldSnakeHead b)
		{
				this.parent = parent;
				transform.SetParent (b.transform);

				POSITION = parent.ENDPOSITION;
				head = b;
				parentangle = parent.angleTarget;
				if (b.reversedSnake) {
						scon.LoadAnimation ("head", true);
						scon.SetScaleFully (lookdir, 1f);
				}
		}

		public void SetRoot (WorldSnakeHead b)
		{
				head = b;
		}

		public void SetAim (Vector2 endpos)
		{
				Vector2 dir = (endpos - POSITION).normalized;
				angleTarget = Mathf.Atan2 (dir.y, dir.x);
		}

		public void SetAim (float angle)
		{
				angleTarget = angle;
		}

		/// <summary>
		/// Gaining a child puts this limb back on idle at full width, replacing a head or butt
		/// animation.
		/// </summary>
		public void AddChild (WorldSnakeLimb t)
		{
				children.Add (t);
				scon.LoadAnimation ("idle", true);
				scon.SetScaleFully (lookdir, 1f);
		}

		/// <summary>
		/// Call on the root. It zeroes head.maxSnakeDepth, then walks the subtree from 0 and raises
		/// the maximum along the way.
		/// </summary>
		public void CalcDepth ()
		{
				head.maxSnakeDepth = 0;
				CalcDepth (0);
		}

		void CalcDepth (int d)
		{
				depth = d;
				foreach (WorldSnakeLimb c in children) {
						c.CalcDepth (d + 1);
				}
				if (head.maxSnakeDepth < depth) {
						head.maxSnakeDepth = depth;
				}
		}

		/// <summary>
		/// Needs CalcDepth first: depth 2 with a maximum of 5 gives age 3.
		/// </summary>
		public void CalcAge ()
		{
				age = head.maxSnakeDepth - depth;
				foreach (WorldSnakeLimb c in children) {
						c.CalcAge ();
				}
		}

		/// <summary>
		/// a is in degrees, converted by about PI/180. The result is a unit vector turned a from v,
		/// so (1,0) and 90 give about (0,1).
		/// </summary>
		Vector2 AddAngle (Vector2 v, float a)
		{
				a *= 0.017452f;
				float ang = Mathf.Atan2 (v.y, v.x);
				return new Vector2 (Mathf.Cos (a + ang), Mathf.Sin (a + ang));
		}
}
