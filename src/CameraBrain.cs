/*
 * Moves the main camera after the player each frame. Start sets a zoom target, places the target
 * ten units above the player and snaps the camera there. After that, LateUpdate rebuilds the
 * target from the current screen center, a small vertical shift toward nearby room centers and a
 * dead-zone follow of the player, then lerps the camera toward that target. HighjackCamera
 * replaces the target with a fixed point for a quarter second, and the follow logic is skipped
 * during that time. Border clamping uses LevelChunks bounds when the scene has one, and otherwise
 * uses leftBorder and rightBorder.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class CameraBrain : MonoBehaviour {
	
	/// <summary>
	/// The point the camera lerps toward: the follow target plus the eased vertical shift stored by
	/// CenterOnLevel.
	/// </summary>
	Vector2 POSITION { get { return targetpos + curCenter; } }
	public Vector2 cameraOffset;
	public float ZOOMTARGET { get { return zoomtarget; } }
	public List<Vector2> roomCenters = new List<Vector2>();
	
	public bool activated = true;
	
	// SETTINGS
	public bool stopAtBorders = true;
	/// <summary>
	/// Only rightBorder gets -1 here and leftBorder stays 0, so unless both are set, rightBorder
	/// &gt; leftBorder is false and there is no horizontal clamp without LevelChunks.
	/// </summary>
	public float leftBorder, rightBorder = -1f;
	public bool cameraOffsetTowardsEnd = true;
	
	LevelChunks lc;
	Player player;
	Vector2 targetpos, center, curCenter, highjackpos;
	float lostcontrol, zoom, zoomtarget;
	
	void Start() {
		player = GameControls.player;
		
		// GO TO MAX AND CENTER ON THE PLAYER
		SetZoom(15f);
		if (player != null) {
			// A head named "seehead" gets a wider zoom of 20 instead of 15.
			if (player.HASHEAD && player.head.name == "seehead") SetZoom(20f);
			targetpos = player.transform.position + (Vector3.up*10f);
		}
		
		lc = FindObjectOfType<LevelChunks>();
		if (cameraOffsetTowardsEnd) CalculateCameraOffset();
		if (activated) CAM.SET(targetpos);
		
		// Applies the zoom target at once, without smoothing, so the first frames don't ease in
		// from a zoom of 0.
		UpdateZoom(false);
	}
	
	void LateUpdate() {
		
		if (activated) {
			
			// CENTER THE CAMERA IN THE MIDDLE OF THE SCREEN
			if (lostcontrol <= 0f) {
				
				// MOVE THE CAMERA
				center = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width*0.5f, Screen.height*0.5f) );
				CenterOnLevel ();
				if (player != null && player.plat != null && player.plat.body != null && !player.life.DEAD) BoxFollow(player.POSITION);
				UpdateZoom();
			}
			// ELSE, JUST GO TO SOME OTHER POSITION
			else {
				// Once this reaches zero, normal following resumes on the next frame.
				lostcontrol -= Time.deltaTime;
				targetpos = highjackpos;
			}
		
			// USE THE CAMERA
			CAM.LERP(POSITION, SceneTransition.GAMEVISIBLE ? 0.1f : 0.001f);
		}
	}
	
	public void HighjackCamera(Vector2 pos) {
		lostcontrol = 0.25f;
		highjackpos = pos;
	}
	
	public void UpdateZoom(bool lerpZoom=true) {
		// SmoothStep with t = deltaTime*2.5 eases only a small fraction of the way each frame.
		if (lerpZoom) zoom = Mathf.SmoothStep(zoom, zoomtarget, Time.deltaTime*2.5f);
		else zoom = zoomtarget;
		CAM.SETZOOM(zoom,false);
	}
	
	public void SetZoom(float zoom) { zoomtarget = zoom; }
	
	void CalculateCameraOffset() {
		WorldSnakeDoorway snek = FindObjectOfType<WorldSnakeDoorway>();
		ButtHoleEntry hole = FindObjectOfType<ButtHoleEntry>();
		if (hole != null && snek != null) {
			Vector2 snokPosition = snek.transform.position;
			Vector2 holePosition = hole.transform.position;
			cameraOffset = (snokPosition - holePosition).normalized * 6f;
		}
	}
	
	void CenterOnLevel() {
		if (roomCenters.Count == 0) return;
		
		Vector2 totalCenter = Vector2.zero;
		// This local shadows the field; the field is written explicitly through this.curCenter
		// below.
		Vector2 curCenter = Vector2.zero;
		float nCenters = 0f;
		
		for (int rC = 0; rC < roomCenters.Count; rC++) {
			curCenter = roomCenters[rC];
			// Only rooms whose x lies within 40% of the camera width from the screen center are
			// averaged.
			if (Mathf.Abs(curCenter.x - center.x) < CAM.WIDTH*0.4f) {
				totalCenter += new Vector2(curCenter.x, curCenter.y);
				nCenters ++;
			}
		}
		
		if (nCenters < 1f) return;
		totalCenter *= 1f/(float)nCenters;
		
		// The average room height relative to the target, clamped to ±2, is eased 10% per call;
		// e.g. average y 10 and targetpos.y 5 give 5, which is clamped to 2.
		this.curCenter.y = Mathf.SmoothStep(this.curCenter.y, Mathf.Clamp(totalCenter.y-targetpos.y, -2f, 2f), 0.1f);
	}
	
	public void SetTarget(Vector2 pos) { targetpos = pos; }
	
	void BoxFollow(Vector2 targ) {
		// THE CRITERIA FOR CAMERA MOVEMENT
		float xMargin = 2f * (zoom-5f) / 10f;
		float yMargin = 1.7f * (zoom-5f) / 10f;
		
		// The lead offset scales the same way: the full cameraOffset at zoom 15 and 1.5 times it
		// at zoom 20.
		Vector2 targetPos = targ + cameraOffset * ((zoom-5f)/10f);
		Vector2 deltaPos = targetPos - center + curCenter;
		
		// COMPARE THE CURRENT CAMERA CENTER TO THE PLAYER
		if (Mathf.Abs(deltaPos.y) >= yMargin) {
			// Moves the target only far enough to put the player back on the dead-zone edge; e.g.
			// with deltaPos.y 3 and yMargin 1.7, the target sits 1.7 below the player.
			targetpos.y = targetPos.y - yMargin * Mathf.Sign(deltaPos.y);
		}
		if (Mathf.Abs(deltaPos.x) >= xMargin) {
			targetpos.x = targetPos.x - xMargin * Mathf.Sign(deltaPos.x);
		}
		
		// DONT GO OUTSIDE THE LEVEL BORDERS
		if (stopAtBorders) {
			float width = 1f;
			if (lc != null) width = lc.LevelWidth;
			else if (rightBorder > leftBorder) width = rightBorder-leftBorder;
			// Half-extents kept from the borders; the vertical one is also capped by half of
			// width, not height.
			Vector2 lhbounds = new Vector2(Mathf.Min(CAM.WIDTH-6,width*0.5f), Mathf.Min(CAM.HEIGHT-6,width*0.5f));
			
			if (lc != null) {
				// A level narrower than the camera plus 2 is centered horizontally instead of
				// clamped.
				if (width < CAM.WIDTH+2) targetpos.x = lc.LevelLeft + width*0.5f;
				else if (targetpos.x < lc.LevelLeft + lhbounds.x) targetpos.x = lc.LevelLeft + lhbounds.x;
				else if (targetpos.x > lc.LevelRight - lhbounds.x) targetpos.x = lc.LevelRight - lhbounds.x;
				
				// A short level is locked to its vertical middle, and curCenter.y is zeroed so
				// room-centering can't push it off.
				if (lc.LevelHeight < CAM.HEIGHT+2) { targetpos.y = lc.LevelFloor + lc.LevelHeight*0.5f; curCenter.y = 0f; }
				else if (targetpos.y < lc.LevelFloor + lhbounds.y) targetpos.y = lc.LevelFloor + lhbounds.y;
				else if (targetpos.y > lc.LevelCeiling - lhbounds.y) targetpos.y = lc.LevelCeiling - lhbounds.y;
			}
			else if (rightBorder > leftBorder) {
				if (width < CAM.WIDTH+2) targetpos.x = leftBorder + width*0.5f;
				else if (targetpos.x < leftBorder + lhbounds.x) targetpos.x = leftBorder + lhbounds.x;
				else if (targetpos.x > rightBorder - lhbounds.x) targetpos.x = rightBorder - lhbounds.x;
			}
		}
	}
}
