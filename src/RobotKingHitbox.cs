/*
 * Renames its object to a fixed name in Awake and exposes the parent RobotKing's life through
 * LIFE. SetActivated stores a flag.
 */
using UnityEngine;

public class RobotKingHitbox : MonoBehaviour {

	RobotKing king;
	RobotKingHatch hatch;
	bool activated = true;

	public LifeShit LIFE {
		get {
			return king.life;
		}
	}

	void Awake () {
		hatch = GetComponent<RobotKingHatch> ();
		king = GetComponentInParent<RobotKing> ();
		name = "RobotKingHitbox";
		SetActivated (true);
	}

	public void SetActivated (bool b) {
		activated = b;
	}
}
