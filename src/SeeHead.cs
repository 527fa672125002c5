/*
 * Widens the camera zoom to 20 when this head is picked up and sets it to 12 when the head is
 * dropped. The camera is looked up on the first pickup.
 */
using UnityEngine;

public class SeeHead : MonoBehaviour {
	
	private PlayerHead head;
	private CameraBrain cam;

	void Awake(){
		name = "seehead";
	}

	// Use this for initialization
	void Start () {
		head = GetComponent<PlayerHead>();
		head.SetAnimation(134);
		head.SetLife(3);
		head.SetSpriteOffset(0.1f, -0.02f);
		head.item.OnPickup += OnPickup;
		head.item.OnDrop += OnDrop;
	}

	void OnPickup(){
		if (cam == null){
			cam = FindObjectOfType<CameraBrain>();
		}
		cam.SetZoom(20f);
	}

	void OnDrop(){
		cam.SetZoom(12f);
	}
}
