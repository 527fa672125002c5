/*
 * Sets the head's sprite, its life from game values, its offset, its object name and the ghost
 * type when it starts.
 */
using UnityEngine;

public class GhostHead : MonoBehaviour {
	
	private PlayerHead head;

	// Use this for initialization
	void Start () {
		head = GetComponent<PlayerHead>();
		head.SetAnimation(128);
		head.SetLife(GValues.Get(GValues.INTVALUE.ghostHealth));
		head.SetSpriteOffset(0.1f, 0f);
		gameObject.name = "ghosthead";
		head.mType = PlayerHead.HeadType.ghost;
	}
}
