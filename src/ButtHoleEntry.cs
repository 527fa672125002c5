/*
 * Swallows the player into an entrance at the start of a level and later ejects them. Start builds
 * an upward body through WorldSnakeHead and schedules StickPlayerUpMyButt for 0.1 s later. That
 * call pins the player here: kinematic body, sorted behind this sprite, collider off, control off,
 * and held items moved here too. Update keeps the player hidden and pinned until a key press calls
 * Poop. Poop restores physics and the sorting layer and launches the player downward. On the next
 * frame, GivePlayerControl hands control back and removes this component.
 */
using UnityEngine;

public class ButtHoleEntry : MonoBehaviour {
	
	SCON scon;
	Player player;
	SoundEffectsBank sfx;
	
	int playerlayer;
	bool pooped;
	bool initialized;
	
	float spitTimer;
	public float turnMod = 0.075f;
	
	float allowtimer;
	
	Vector2 target;
	
	public bool poopED {get {return pooped;}}
	public bool INITIALIZED {get {return initialized;}}
	void Start()
	{
		scon = GetComponentInChildren<SCON>();
		sfx = GetComponent<SoundEffectsBank>();
		if (sfx == null) sfx = gameObject.AddComponent<SoundEffectsBank>();
		player = GameControls.player;
		gameObject.GetComponent<WorldSnakeHead>().CreateUpwardsBody(turnMod);
		
		Invoke("StickPlayerUpMyButt", 0.1f);
		
		allowtimer = 0.5f;
	}
	
	void Update()
	{
		if (pooped) GivePlayerControl();
		else
		{
		// A scale of zero keeps the player hidden while inside; GivePlayerControl sets it back to
		// one.
		player.transform.localScale = Vector3.zero;
	
		//move player before input is allowed
		if (!GameControls.god.gameispaused)
		{
		// Input is ignored for the first 0.5 s of unpaused play, and every paused frame sets the
		// timer back to 0.5, so the wait restarts after a pause.
		if (allowtimer < 0)
		{
			// Pinning the position and zeroing velocity each frame holds the player at the
			// entrance until Poop runs.
			player.POSITION = transform.position;
			player.plat.VELOCITY = Vector2.zero;
			
			//start movin
			if (GameControls.CINEMATIC && SceneTransition.GAMEVISIBLE && !CutsceneManager.CUTSCENE && !CutsceneManager.CANTREMOVE && PlayerControls.AnyKey())
				Poop();
		}
		else allowtimer -= Time.deltaTime;
		}
		else
		{
			player.controllable = false;
			allowtimer = 0.5f;
		}
		}
		
	}
	
	void GivePlayerControl()
	{
		player.controllable = true;
		player.plat.canmove = true;
		player.transform.localScale = Vector3.one;
		if (player.HASBACKPACK)player.backpack.MakeUsable();
		Destroy(this);
	}
	
	void StickPlayerUpMyButt()
	{
		GameControls.StartCinematic();
		
		player.plat.body.MovePosition(transform.position);
		player.plat.body.isKinematic = true;
		player.plat.VELOCITY = Vector2.zero;
		
		// The player's own sorting layer is saved here and restored in Poop, so Poop relies on
		// this call having run first.
		playerlayer = GameControls.player.scon.SortingLayer;
		player.scon.SetSortingLayers(scon.SortingLayer - 10);
		
		player.plat.circ.enabled = false;
		
		player.controllable = false;
		player.plat.canmove = false;
		
		//take held items into the butt too
		Backpack pack = FindObjectOfType<Backpack>();
		if (pack != null)pack.transform.position = transform.position;
		PlayerHead pan = FindObjectOfType<PlayerHead>();
		if(pan!= null)pan.transform.position = transform.position;
		Gun gun = FindObjectOfType<Gun>();
		if (gun!= null)gun.transform.position = transform.position;
		
		initialized = true;
		
		pooped = false;
	}
	
	void Poop()
	{
		Vector2 pos = scon.transform.position;
		
		DPrtcls.Spawn(3, DPrtcls.Type.flare, pos, scon, Vector2.down * 4);
		DPrtcls.Spawn(3, DPrtcls.Type.sweat, pos + Vector2.up * 0.16f, scon, Vector2.down);
		DPrtcls.Spawn(3, DPrtcls.Type.blood, pos + Vector2.up * 0.16f, scon, Vector2.down);
		
		// Squash and stretch: width times 0.8, height times 1.8, so a 1×1 scale becomes 0.8×1.8.
		scon.SetScale(scon.Scale.x * 0.8f, scon.Scale.y * 1.8f);
		
		GameControls.EndCinematic();
		player.plat.body.isKinematic = false;
		
		player.scon.SetSortingLayers(playerlayer);
		
		// Ejects the player straight down at 10 units per second, with the collider turned back on
		// as a solid, not a trigger.
		player.plat.body.velocity = Vector2.down * 10;
		player.plat.circ.enabled = true;
		player.plat.circ.isTrigger = false;
		player.plat.transform.localScale = Vector2.one;
		
		// Setting pooped makes the next Update call GivePlayerControl instead of pinning the
		// player.
		pooped = true;
		PlayerControls.allowInput = true;
		
		Time.timeScale = 1;
		
		sfx.DoorwayPoop();
	}
	
}
