/*
 * Sets up a head with zero life, its sprite offset and the shit head type.
 */
using UnityEngine;

public class ShitHead : MonoBehaviour {
	
	private PlayerHead head;

	// Use this for initialization
	void Start () {
		head = GetComponent<PlayerHead>();
		head.SetAnimation(122);
		head.SetLife(0);
		head.SetSpriteOffset(0.16f, -0.04f);
		head.mType = PlayerHead.HeadType.shit;
	}
}
