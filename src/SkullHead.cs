/*
 * Sets up a head with its sprite, its life from game values and the skull type.
 */
using UnityEngine;

public class SkullHead : MonoBehaviour {
	
	private PlayerHead head;

	// Use this for initialization
	void Start () {
		head = GetComponent<PlayerHead>();
		head.SetAnimation(80);
		head.SetLife(GValues.Get(GValues.INTVALUE.skullHealth));
		head.mType = PlayerHead.HeadType.skull;
	}

	void Update(){
	}
}
