using UnityEngine;

/// <summary>
/// While worn, this head remembers the player's gun and backpack. If the player is wrecked but not
/// dead, it instantly reattaches the remembered gear and then itself.
/// </summary>
public class BrickHead : MonoBehaviour {
	
	private PlayerHead head;
	private Gun gun;
	private Backpack backpack;

	private bool current;

	// Use this for initialization
	void Start () {
		head = GetComponent<PlayerHead>();
		head.SetAnimation(86);
		head.SetLife(GValues.Get(GValues.INTVALUE.brickHealth));
		head.SetSpriteOffset(0.2f, 0f);
	}

	void Update(){
		if (head.item.ONPLAYER){
			if (head.item.player.HASGUN){
				gun = head.item.player.gun;
			} else {
				gun = null;
			}
			if (head.item.player.HASBACKPACK){
				backpack = head.item.player.backpack;
			} else {
				backpack = null;
			}
			current = true;
		} else if (head.item.player != null && head.item.player.HASHEAD) {
			current = false;
		}

		if (current && head.item.player != null){
			if (head.item.player.WRECKED && !head.item.player.life.DEAD){
				PutStuffBackOn();
			}
		}
	}

	/// <summary>
	/// Each item is reattached with zero delay, and only if it is not already on a player.
	/// </summary>
	void PutStuffBackOn(){
		if (gun != null){
			if (!gun.item.ONPLAYER){
				gun.item.Pickup(head.item.player, 0f, true);
			}
		}
		if (backpack != null){
			if (!backpack.item.ONPLAYER){
				backpack.item.Pickup(head.item.player, 0f, true);
			}
		}
		if (!head.item.ONPLAYER){
			head.item.Pickup(head.item.player, 0f, true);
		}
	}

}
