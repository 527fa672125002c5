/*
 * Sets up a head item's sprite, life and type, and while it is worn, a jump press in mid-air
 * cancels any downward velocity, so repeated presses slow a fall.
 */
using UnityEngine;

public class AntHead : MonoBehaviour {
	
	private PlayerHead head;

	// Use this for initialization
	void Start () {
		head = GetComponent<PlayerHead>();
		head.SetAnimation(98);
		head.SetLife(3);
		head.scon.SetSpritePositions(new Vector2(0f, 0.16f));
		head.mType = PlayerHead.HeadType.ant;
	}

	void Update(){
		if (head.item.ONPLAYER){
			Player p = head.item.player;
			if (PlayerControls.Jump() && !p.WRECKED && !p.plat.GROUNDED){
				p.plat.VELOCITY = p.plat.VELOCITY.y < 0f ? new Vector2(p.plat.VELOCITY.x, 0f) : p.plat.VELOCITY;
			}
		}
	}
}
