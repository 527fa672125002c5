/*
 * Drives a heavy head that forces itself onto the player. When it is lying within 2 units of the
 * player, it drops the player's head, backpack and gun and attaches itself. While it is off the
 * player and on screen, it pulls the camera toward a point 3 units above itself. The pickup and
 * drop handlers set a pending scale and a 7-second timer. The skull stays big until the timer
 * lapses, and then the pending scale and the pickup distance are applied. The static accessors
 * read the most recently started instance.
 */
using UnityEngine;

public class BigSkullHead : MonoBehaviour {
	
	private PlayerHead head;
	private GameObject col;

	private bool small = true;

	private CameraBrain cam;

	/// <summary>
	/// Assigned in Start, and both static properties read through it, so they need a started
	/// instance.
	/// </summary>
	private static BigSkullHead inst;

	private float timer;

	private float scale;

	public static bool ONPLAYER{
		get {
			return inst.head.item.ONPLAYER;
		}
	}

	public static bool SMALL{
		get {
			return inst.small;
		}
	}

	// Use this for initialization
	void Start () {
		inst = this;
		cam = FindObjectOfType<CameraBrain>();
		head = GetComponent<PlayerHead>();
		head.SetAnimation(6);
		head.SetLife(0);
		head.SetSpriteOffset(0f, 0f);
		col = GetComponentInChildren<PolygonCollider2D>().gameObject;
		gameObject.name = "bigskullhead";
		head.item.OnPickup += OnPicked;
		head.item.OnDrop += OnDropped;
		scale = 1f;
		timer = -1f;
	}

	void Update(){
		if (!head.item.ONPLAYER){
			Vector2 playerpos = GameControls.player.POSITION;
			Vector2 mypos = transform.position;
			Vector2 dif = playerpos - mypos;
			if (dif.magnitude < 2f){
				if (GameControls.player.HASHEAD){
					GameControls.player.head.item.Drop();
				}
				if (GameControls.player.HASBACKPACK){
					GameControls.player.backpack.item.Drop();
				}
				if (GameControls.player.HASGUN){
					GameControls.player.gun.item.Drop();
				}
				head.item.Pickup(GameControls.player, 3f, true);
			}
		}

		if (!head.item.ONPLAYER){
			if (CAM.ONSCREEN(transform.position, Vector2.one * -2f)){
				Vector2 cen = transform.position;
				cen.y += 3.0f;
				cam.HighjackCamera(cen);
			}
		}

		if (head.item.ONPLAYER){
			head.SetSpriteOffset(1.8f * head.scon.Scale.y - 0.1f, 0.5f * head.scon.Scale.x);
		} else {
			head.SetSpriteOffset(0f, 0f);
		}
		col.transform.localScale = head.scon.Scale;
		col.transform.rotation = Quaternion.Euler(0,0, Mathf.Atan2(head.scon.ROTATION.y, head.scon.ROTATION.x) * Mathf.Rad2Deg - 90);
		col.transform.localPosition = head.scon.SpritePosition(0);

		// While the timer runs, the skull counts as big. Once the timer lapses, the pending scale
		// becomes the target, and the pickup distance follows the current scale: 1 when below 0.8,
		// otherwise 3. The shrink sound plays only on the first frame after a big phase.
		if (timer > 0f){
			timer -= Time.deltaTime;
			small = false;
		} else {
			head.item.pickupDistanceTarget = head.item.pickupDistance = head.scon.scale.x < 0.8f ? 1f : 3f;
			head.scon.SetScaleTarget(scale, scale);
			if (!small){
				head.item.sfx.BigSkullShrink();
			}
			small = true;
		}
	}

	void OnPicked(){
		// A tiny target scale while worn, paired with the 7-second timer. The player is also
		// stopped and put into the idle animation.
		scale = 0.15f;
		DebugControls.controllingSally = true;
		Player p = GameControls.player;
		p.plat.moving = false;
		p.scon.LoadAnimation("idle",true);
		p.plat.VELOCITY = Vector2.zero;
		timer = 7f;
		head.item.sfx.BigSkullPickup();
	}

	void OnDropped(){
		scale = 1f;
		head.SetSpriteOffset(0f, 0f);
		timer = 7f;
	}
}
