/*
 * Drives an SCON sprite for a robot king part in LateUpdate. It can register a six-frame idle
 * animation from startFrame and copy the flicker colour each frame. It also adds the parent king's
 * rotation, or else a parent carcass's, to the sprite's starting angle.
 */
using UnityEngine;

public class RobotKingSprite : MonoBehaviour {

	public IndependentFlickerColor flicker;
	public int startFrame;
	public bool getRotation = true;
	public bool getColor = true;
	public bool setAnimation = true;
	float defaultRotation;

	public int FRAME {
		get {
			return scon.FRAMEINDEX;
		}
	}

	SCON scon;
	RobotKing king;
	RobotKingCarcass carcass;

	// Use this for initialization
	void Start () {
		scon = GetComponentInChildren<SCON> ();
		if (setAnimation) {
			scon.AddAnimation ("idle", startFrame, 6, true);
		}
		defaultRotation = scon.ROTATIONANGLE;
		// With scon.flicker cleared, colour comes only from the SetColors call in LateUpdate.
		scon.flicker = null;
		king = GetComponentInParent<RobotKing> ();
		carcass = GetComponentInParent<RobotKingCarcass> ();
	}

	void LateUpdate () {
		if (getColor)
			scon.SetColors (flicker.COLOR);
		if (getRotation) {
			if (king != null) {
				scon.SetRotationFully (defaultRotation + king.ROTATION);
			} else if (carcass != null) {
				// The carcass's Z angle is in degrees and is converted to radians, since
				// king.ROTATION is added to the same base unconverted.
				scon.SetRotationFully (defaultRotation + (carcass.transform.rotation.eulerAngles.z * Mathf.Deg2Rad));
			}
		}
	}
}
