/*
 * Adds a propeller sprite that copies its parent box bot's colour, eases toward its rotation each
 * late frame, and sits 0.64 units along that rotation vector.
 */
using UnityEngine;

public class BotPropeller : MonoBehaviour {
	private SCON scon;

	private FlyingBoxBot box;
	private void Start () {
		scon = AnimationBrain.CreateScon(gameObject, "smallenemies", true, false);
		scon.AddAnimation("idle", 126, 6, true);

		box = GetComponentInParent<FlyingBoxBot>();
	}
	private void LateUpdate() {
		scon.SetColors(box.scon.GetColor(0));
		scon.SetRotationTarget(box.scon.ROTATION, 0.2f);
		transform.localPosition = scon.ROTATION*0.64f;
	}
}
