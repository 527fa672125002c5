/*
 * Owns the four SurfaceLine sprites drawn for one surface tile and drives them each frame. Awake
 * prepares a disabled trigger collider on the "Line" layer, and Setup must spawn the lines before
 * Update touches them. Update rechecks on-screen state every 0.1 to 0.4 unscaled seconds. While on
 * screen, it advances each line and kills those whose lights have left. Lights reach lines through
 * LightEnter, which also plays tile sounds for index 0.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SurfaceVisuals : MonoBehaviour
{
    public SurfaceBrain sb;
    private SurfaceLine[] lines;
    private int n = 4;

	private CircleCollider2D circ;
	private SoundEffectsBank sfx;

	/// <summary>
	/// True when at least one line is lit.
	/// </summary>
	public bool LIT {
		get {
			bool l = false;
			for (int i = 0; i < lines.Length; i++) {
				if (lines[i].alive) {
					l = true;
				}
			}
			return l;
		}
	}

	void Awake ()
	{
		sb = GetComponentInParent<SurfaceBrain>();
		lines = new SurfaceLine[n];
		// The collider is enabled only while the tile is on screen, by CheckIfImOnScreen.
		circ = gameObject.AddComponent<CircleCollider2D>();
		circ.radius = 0.1f;
		circ.isTrigger = true;
		circ.enabled = false;
        gameObject.layer = LayerMask.NameToLayer("Line");
		LevelSettings.SETTINGS.SetFloor(transform);
	}

	private bool onscreen = true;
	private bool iswall, constanttiles;
	public void Setup(bool wall = false, bool constantTile = false) {
		constanttiles = constantTile;
		iswall = wall;
		for (int i = 0; i < n; i++) {
			lines[i] = SpawnLine(i, constantTile);
		}
	}

	public void PushDownCeilingSprites() {
		for (int i = 0; i < n; i++) {
			// Moves the resting position, which takes effect the next time GetLight switches a
			// line on.
			lines[i].baseposition += new Vector2(0,-0.1f);
		}
	}

	private float onscreenTimer;

	void Update() {
		onscreenTimer -= Time.unscaledDeltaTime;
		if (onscreenTimer < 0) {
			onscreenTimer = UnityEngine.Random.Range(0.1f, 0.4f);
			CheckIfImOnScreen();
		}

		if (!onscreen) { return; }
		for (int i = 0; i < n; i++)	{
			if (lines[i].SHOULDUPDATE)
				lines[i].UpdateLine();
			if (lines[i].SHOULDDIE) {
				if (i == 0 && !CutsceneManager.CUTSCENE && !constanttiles) {
					if (StateSaver.COMBO == null || StateSaver.COMBO.CURRENT == 0) {
						if (sfx != null) sfx.TileDead();
					}
				}
				lines[i].KillSurLine();
			}
        }
	}

	private SurfaceLine SpawnLine(int index, bool constantTile) {
		GameObject go = new GameObject("line");
		SurfaceLine sl = go.AddComponent<SurfaceLine>();
        sl.LoadSprite(iswall);
		sl.Setup(sb, index, constantTile);
		return sl;
	}

	public void Kill(int index) {
		lines[index].KillSurLine();
	}

	public void LightEnter(int index, LineLight l) {
		// Out-of-range indices are ignored.
		if (lines.Length > index) {
			if (index == 0 && !constanttiles && !CutsceneManager.CUTSCENE) {
				if (StateSaver.COMBO == null || StateSaver.COMBO.CURRENT == 0) {
					// Checked before GetLight, so the sound plays only when the line changes from
					// unlit to lit.
					if (!lines[index].alive && sfx != null) {
						sfx.TileAlive();
					}
				}
			}
			lines[index].GetLight(l);
		}
	}

	public void Push(Vector2 ori) {
		// d shrinks with distance: an origin 1 unit away gives d = 3, one 4 units away gives 0,
		// and beyond that the push reverses.
		Vector2 diff = sb.origin-ori;
		float d = 4 - diff.magnitude;
		foreach (SurfaceLine sl in lines) {
			sl.Push(diff * 0.7f * d * 0.05f + UnityEngine.Random.insideUnitCircle*d*0.01f);
		}
	}

	private IEnumerator CheckIfOnScreen() {
		yield return new WaitForSeconds (UnityEngine.Random.Range(0f, 1f));
		while (true) {
			onscreen = CAM.ONSCREEN(transform.position, new Vector2(8f,8f));
			if (circ.enabled != onscreen) {
				circ.enabled = onscreen;
			}
			if (onscreen) {
				if (!lines[0].gameObject.activeInHierarchy) {
					for (int i = 0; i < lines.Length; i++)
						lines [i].gameObject.SetActive (true);
				}
				if (sfx == null) {
					sfx = gameObject.AddComponent<SoundEffectsBank>();
				}
			} else {
				if (sfx != null) {
					Destroy(sfx);
				}
				if (lines[0].gameObject.activeInHierarchy) {
					for (int i = 0; i < lines.Length; i++)
						lines [i].gameObject.SetActive (false);
				}
			}
			yield return new WaitForSeconds (UnityEngine.Random.Range(0.2f, 0.4f));
		}
	}

	private void CheckIfImOnScreen() {
		onscreen = CAM.ONSCREEN(transform.position, new Vector2(8f,8f));
		if (circ.enabled != onscreen) {
			circ.enabled = onscreen;
		}
		if (onscreen) {
			if (!lines[0].gameObject.activeInHierarchy) {
				for (int i = 0; i < lines.Length; i++)
					lines [i].gameObject.SetActive (true);
			}
			if (sfx == null) {
				sfx = gameObject.AddComponent<SoundEffectsBank>();
			}
		} else {
			if (sfx != null) {
				Destroy(sfx);
			}
			if (lines[0].gameObject.activeInHierarchy) {
				for (int i = 0; i < lines.Length; i++)
					lines [i].gameObject.SetActive (false);
			}
		}
	}

	public void MoveLines(Vector3 dir) {
		foreach (SurfaceLine line in lines) {
			// Shifts only the targets, so the lines glide to their new place through their lerp.
			line.positiontarget += dir;
		}
	}
}
