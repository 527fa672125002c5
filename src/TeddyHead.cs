/*
 * While worn, this head grants two double jumps. During an airborne jump, it fixes facing to the
 * direction at takeoff and spins the player by horizontal velocity, pausing the spin for 0.25 s
 * after each shot. The gun rotates with the player only in the air and off walls. Dropping the
 * head restores one double jump.
 */
using UnityEngine;

public class TeddyHead : MonoBehaviour {
	
	private PlayerHead head;
	private float fliprot;
	private float shootingtimer;
	private int lookdir;

	// Use this for initialization
	void Start () {
		head = GetComponent<PlayerHead>();
		head.SetAnimation(110);
		head.SetLife(GValues.Get(GValues.INTVALUE.teddyHealth));
		head.item.OnPickup += OnPickup;
		head.item.OnDrop += OnDrop;
		head.item.OnHurtDrop += OnDrop;
		head.scon.SetSpritePositions(new Vector2(0f, 0.16f));
		head.mType = PlayerHead.HeadType.teddy;
	}

	void Update(){
		if (head.item.ONPLAYER){
			Player p = head.item.player;
			p.plat.doublejumps = 2;
			head.item.player.plat.allowAirTurn = true;
			if (head.item.player.HASGUN){
				p.gun.item.rotateWithCarrier = !p.plat.GROUNDED && !p.plat.ONWALL;
			}
			if (shootingtimer > 0f){
				shootingtimer -= Time.deltaTime;
			}
			head.item.player.plat.allowAirTurn = true;
			// Landing, or not having jumped, resets the spin to π/2 and clears the stored
			// direction, so the next jump captures a fresh one.
			if (p.plat.GROUNDED || p.plat.currentjumpcount == 0){
				lookdir = 0;
				fliprot = Mathf.PI * 0.5f;
			}
			if (!p.plat.GROUNDED && p.plat.currentjumpcount > 0){
				head.item.player.plat.allowAirTurn = false;
				if (lookdir == 0){
					lookdir = p.plat.LOOKDIR;
				}
				p.plat.facingright = lookdir == 1 ? true : false;
				if (p.HASGUN && p.gun.ISSHOOTING){
					shootingtimer = 0.25f;
				}
				if (SHOULDFLIP){
					fliprot += p.plat.VELOCITY.x * Time.deltaTime * -1f;
				}
				p.scon.SetRotationFully(fliprot);
			}
		}
	}
	private bool SHOULDFLIP{
		get {
			return (shootingtimer <= 0f);
		}
	}

	void OnDrop(){
		head.item.player.plat.doublejumps = 1;
		head.item.player.plat.allowAirTurn = true;
	}

	void OnPickup(){
	}
}
