/*
 * Gives a grave a looping idle animation and a raised collider. Each LateUpdate mirrors the sprite
 * with the object's horizontal scale and copies the sprite's rotation and scale onto every child
 * GlyphFace, so the glyphs move with it.
 */
using UnityEngine;

public class GraveStone : MonoBehaviour {

	BackpackRack rack;
	SCON scon;
	PhysicsObject phys;

	// Use this for initialization
	void Awake () {
		rack = GetComponent<BackpackRack>();
		scon = GetComponent<AnimationBrain>().scon;

		phys = GetComponent<PhysicsObject>();

		GetComponent<FlickeringColor>().SetSCON(scon);

		glyphs = GetComponentsInChildren<GlyphFace>();
	}

	void Start() {
		scon.AddAnimation("idle", 10, 6, true);
		((Collider2D)phys.COLLIDER).offset = new Vector2(0, 0.4f);
	}
	
	// Update is called once per frame
	void Update () {

	}

	GlyphFace[] glyphs;
	void LateUpdate() {
		scon.SetScaleTarget(transform.localScale.x, 1, -1);
		foreach(var g in glyphs) {
			g.ROTATION = scon.ROTATIONANGLE;
			g.SCALE = scon.Scale;
		}
	}

}
