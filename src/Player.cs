/*
 * Central player component: it registers itself as GameControls.player, registers the animation
 * clips on the child SCON, and tracks the held head, gun and backpack, raising pickup and drop
 * events and recording them with PlayerItemSpawner and StateSaver. Damage flows Hurt, then
 * GetWrecked, which stuns the player, launches it and turns off control; OnYourFeet hits nearby
 * enemies and gives control back. Update spawns idle particles, shows a one-time sad reaction
 * after landing wrecked, and pushes the player off walls while shooting into them.
 */
using UnityEngine;

public class Player : MonoBehaviour 
{
	/// <summary>
	/// Each event passes the item's GameObject; every invocation checks for null first, so having
	/// no subscribers is fine.
	/// </summary>
	public delegate void PlayerEvents(GameObject subject);
	public PlayerEvents onGunPickup;
	public PlayerEvents onGunDrop;
	public PlayerEvents onHeadPickup;
	public PlayerEvents onHeadDrop;
	public PlayerEvents onBackpackPickup;
	public PlayerEvents onBackpackDrop;

	public bool notWrecked;

	public PlatformerBrain plat;
	public SCON scon;
	public LifeShit life;
	private PlayerSoundEffects sounds;
	public SoundEffectsBank sfx;

	public PlayerControls controls;

	public PlayerHead head;
	public Gun gun;
	public Backpack backpack;

	private LightCreator lights;

	public bool SHARKFINACTIVATED
	{
		get
		{
			// HASBACKPACK is tested first, so backpack is only read when one is held.
			return HASBACKPACK && backpack.ACTIVATED && backpack.mType == Backpack.Type.fastShot;
		}
	}
	public bool GODBOXACTIVATED
	{
		get
		{
			return HASBACKPACK && backpack.ACTIVATED && backpack.mType == Backpack.Type.invincibility;
		}
	}
	public bool HASBRICKHEAD
	{
		get
		{
			return HASHEAD && head.mType == PlayerHead.HeadType.brick;
		}
	}
	public bool HASBACKPACK
	{
		get {return backpack != null;}
	}
	public bool HASHEAD
	{
		get {return head != null;}
	}
	public bool HASGUN
	{
		get {return gun != null;}
	}

	public bool FULLYEQUIPED
	{
		get 
		{
			return HASBACKPACK && HASGUN && HASHEAD;
		}
	}
	public bool HASEVERYTHING
	{
		get {return HASBACKPACK && HASGUN && HASHEAD;}
	}
	public bool HASNOTHING
	{
		get {return !HASBACKPACK && !HASGUN && !HASHEAD;}
	}
	public bool WRECKED
	{
		// After GetWrecked both controllable and canmove are false, so this stays true until
		// OnYourFeet, or for good once dead.
		get {return (!controllable && !plat.canmove) || life.DEAD;}
	}
	public static bool ANKHED
	{
		get {return GameControls.player.ankhed;}
	}
	public bool JUSTPICKEDSOMETHING
	{
		get 
		{
			// True while any held item's throw cooldown has not finished.
			return (HASHEAD && !head.item.throwCD.DONE) 
				|| (HASGUN && !gun.item.throwCD.DONE)
				|| (HASBACKPACK && !backpack.item.throwCD.DONE);
		}
	}

	public Vector2 POSITION
	{
		get
		{
			// Reading gives zero without a body; writing has no such guard and needs plat.body.
			if (plat.body == null)
				return Vector2.zero;
			return plat.body.position;
		}
		set
		{
			plat.body.position = value;
		}
	}
	public LightCreator LIGHT
	{
		get {return lights;}
	}

	public bool controllable;
	private bool sadWhenWrecked;

	private bool wasGrounded;
	public bool WASGROUNDED
	{
		get {return wasGrounded;}
		set {wasGrounded = value;}
	}
	public bool ankhed;

	/// <summary>
	/// Unity runs Awake before any Start, so GameControls.player is set before other components'
	/// Start methods read it.
	/// </summary>
	private void Awake()
	{		
		GameControls.player = this;
		
		lights = GetComponent<LightCreator>();
		lights.isPlayer = true;
		
		plat = GetComponent<PlatformerBrain>();
		life = GetComponent<LifeShit>();
		sounds = GetComponent<PlayerSoundEffects>();
		
		this.name = "player";
	}
	
	private void Start() 
	{				
		controls = GetComponent<PlayerControls>();
		GameControls.player = this;
		sfx = GetComponent<SoundEffectsBank>();
		
		scon = GetComponentInChildren<SCON>();
		
		// These names are the strings PlatformerAnimations passes to LoadAnimation, so renaming
		// one here means renaming it there too.
		scon.AddAnimation("run", 6, 7, true);
		scon.AddAnimation("walk", 55, 8, true);

		scon.AddAnimation("jump", 13, 4, true);
		scon.AddAnimation("air", 25, 4, true);
		scon.AddAnimation("fall", 17, 4, true);
		scon.AddAnimation("wall", 21, 4, true);
		
		scon.AddAnimation("idle", 0, 6, true);
		
		scon.AddAnimation("dying", 32, 8, true);
		
		scon.AddAnimation("dead", 49, 6, true);
		scon.AddAnimation("deaddrop", 40, 6, true);
		scon.AddAnimation("deadfalling", 43, 6, true);
		
		DefaultSetup();
	}
	
	/// <summary>
	/// Puts the player back in its spawn state at the origin with control on; both the body
	/// position and the transform are zeroed.
	/// </summary>
	public void DefaultSetup(int index = 0)
	{
		GetComponent<DeathEffect>().Reset();

		plat.circ.isTrigger = false;
		scon.SetSortingLayers(-100, 1);
		
		controllable = true;
		POSITION = Vector2.zero;
		plat.VELOCITY = Vector2.zero;
		plat.canmove = true;
		plat.grounded = false;
		
		GetComponent<PlayerControls>().SetIndex(index);
		
		transform.localScale = Vector2.one;
		transform.position = Vector2.zero;
	}
	
	private void Update()
	{
		if (!SceneTransition.GAMEVISIBLE)
			return;

		if (GameControls.InsideLevel(this.transform.position, 0.01f))
			scon.flicker.myColor = FlickeringColor.GameColors.FRIEND;
		else
			scon.flicker.myColor = FlickeringColor.GameColors.ENEMYBULLET;

		// Flips every frame, so with the 30 percent roll below a headless player spawns a blob on
		// about 15 percent of frames.
		spawnparticle = !spawnparticle;
		if (spawnparticle && !GameControls.PAUSED && !GameControls.CINEMATIC && !HASHEAD && Random.Range(0, 100) < 30)
		if (!plat.GROUNDED || !WRECKED)	
		{
				Vector2 pos = transform.position;
				pos += Random.insideUnitCircle*0.08f;
				
				
				Vector2 dir = Vector2.up*Random.Range(0.5f, 1.5f) + Random.insideUnitCircle*0.4f + plat.VELOCITY*0.15f;
				
				// While moving, the upward base direction is replaced by the unit vector from the
				// centre out to the jittered spawn point.
				if (plat.moving)
					dir = (pos - new Vector2(transform.position.x, transform.position.y)).normalized;
				
				dir += Random.insideUnitCircle*0.5f;
				dir += plat.VELOCITY*0.15f;
				
				DPrtcls.Spawn(DPrtcls.Type.blobjump, pos, scon, dir);
		}
		
		if (!GameControls.CINEMATIC)
		{
			GetSadWhenWrecked();
		}

		if (GameControls.godmode && !DebugControls.debugGodMode)
			scon.flicker.myColor = FlickeringColor.GameColors.RANDOM;
		else
			scon.flicker.myColor = FlickeringColor.GameColors.FRIEND;
		
		
		// Set only when grounded and not rising faster than 1; GetWrecked clears it, so the sad
		// reaction waits until the knocked player lands.
		if (plat.GROUNDED)
		{
			if (plat.VELOCITY.y < 1)
				wasGrounded = true;
		}

		// Cleared during cinematics while alive and set while an ankh backpack is worn; otherwise
		// it keeps its last value.
		if (!life.DEAD && GameControls.CINEMATIC)
			ankhed = false;

		if (HASBACKPACK && backpack.mType == Backpack.Type.ankh)
			ankhed = true;

		if (!WRECKED && plat.GROUNDED)
			plat.canwallslide = true;

		if (HASGUN && gun.ISSHOOTING)
		{
			float rayrange = 0.55f;
			// Probes 0.55 units along the look direction against the wall mask; if the player is
			// grounded and the probe hits, plat.Move gets the wall normal's x, which points away
			// from the wall.
			RaycastHit2D ray = Physics2D.Raycast(this.transform.position, Vector2.right*plat.LOOKDIR, rayrange, (int)GameSettings.SETTINGS.wallmask);

			if (plat.GROUNDED && ray.collider != null)
			{
				plat.Move(ray.normal.x);
			}
		}
	}
	/// <summary>
	/// Latched so the sweat burst, speech bubble and voice happen once per wreck; the latch clears
	/// once the player is no longer wrecked. Random.Range(0, 3) picks one of three bubbles.
	/// </summary>
	private void GetSadWhenWrecked()
	{
		if (!sadWhenWrecked)
		{
			if (WRECKED && wasGrounded)
			{				
				Vector2 pos = this.transform.position;
				for (int i = 0; i < 6; i++)
				{
					Vector2 dir = Vector2.up*5 + Random.insideUnitCircle*3;
					
					DPrtcls.Spawn(DPrtcls.Type.straightsweat, pos + dir.normalized*0.25f, scon, dir);
				}

				if (!life.DEAD)
				{
					int select = Random.Range(0,3);
					if (select == 0)
						ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.xface);
					if (select == 1)
						ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.dotface);
					if (select == 2)
						ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.dots);

					sfx.PlayerTalk(1);
				}

				sadWhenWrecked = true;
			}	
		}
		else if (!WRECKED)
		{
			sadWhenWrecked = false;
		}
	}
	/// <summary>
	/// Returns false with no effect in godmode, while the game is hidden, or while already stunned.
	/// The player turns toward the hit: dir.x of 2 sets facingright to false. A living head with
	/// health takes the damage in place of the player, though the hurt event and sound still fire.
	/// Every held item is dropped, and the player is wrecked unless the hit killed it.
	/// </summary>
	public bool Hurt(Vector2 dir)
	{
		if (GameControls.godmode)
			return false;

		if (!SceneTransition.GAMEVISIBLE)
			return false;

		if (!life.STUNNED)
		{
			plat.facingright = dir.x > 0 ? false : true;

			bool normalhurt = true;
			if (HASHEAD && !head.life.DEAD && head.life.MAXHEALTH > 0)
			{
				head.life.Hurt(dir);
				life.InvokeOnHurt();
				sounds.OnHurt();

				normalhurt = false;
			}
			
			if (normalhurt)
			{
				life.Hurt(dir);
			}

			if (HASHEAD)
				head.item.Drop(true, 1f);
			if (HASBACKPACK)
				backpack.item.Drop(true, 1f);
			if (HASGUN)
				gun.item.Drop(true, 1f);

			notWrecked = false;
			if (!life.DEAD)
			{
				GetWrecked(dir.x);
			}
				
			lights.Push(0.2f);
			return true;
		}

		return false;
	}
	public void GetWrecked(float dir, bool dropgear = true)
	{
		this.wasGrounded = false;

		life.Stun();
		
		// Mathf.Sign returns 1 for 0, so a zero direction launches right at (4, 10).
		plat.VELOCITY = new Vector2(Mathf.Sign(dir)*4, 10);
		
		plat.canwallslide = false;
		controllable = false;
		plat.canmove = false;
		
		StateSaver.AddWrecked();

		if (dropgear)
		{
			if (HASGUN)
			{
				gun.item.Drop();
				sfx.ThrowStuff();
			}
			if (HASHEAD)
				head.item.Drop(false, 1f);
			
			if (HASBACKPACK)
				backpack.item.Drop();
		}
	}
	
	public void OnYourFeet()
	{		
		if (GameControls.PAUSED)
			return;
		
		if (GameControls.CINEMATIC)
			return;
		
		// Enemies within radius 1 are hurt, pushed away from the player; the second pass stuns any
		// unstunned enemy within radius 2, so close ones get both.
		Collider2D[] col = Physics2D.OverlapCircleAll(transform.position, 1, (int)GameSettings.SETTINGS.enemymask);
		foreach(Collider2D cs in col)
		{
			EnemyBrain other = GameControls.EnemyIn(cs.gameObject);
			if (other != null)
			{
				Vector2 dir = other.POSITION - this.POSITION;
				other.life.Hurt(dir);
			}
		}
		
		// The trailing 1f is Physics2D's minimum-depth filter, so only colliders at Z 1 or more
		// are returned.
		col = Physics2D.OverlapCircleAll(transform.position, 2f, (int)GameSettings.SETTINGS.enemymask, 1f);
		foreach(Collider2D cs in col)
		{
			EnemyBrain other = GameControls.EnemyIn(cs.gameObject);
			if (other != null)
			if (!other.life.STUNNED)
			{
				other.life.Stun();
			}
		}

		DPrtcls.Spawn(3, DPrtcls.Type.smallexplosion, POSITION, scon, Random.insideUnitCircle*0.1f);
		DPrtcls.Spawn(3, DPrtcls.Type.flare, POSITION, scon, Vector2.down);
		
		
		float spread = 0.2f;
		for (int i = 0; i < 7; i++)
		{
			// Steps of 0.4π (72 degrees) over seven blobs, so the sixth and seventh fall near the
			// first two angles, apart from the jitter.
			float ang = i*Mathf.PI*2*0.2f + Random.Range(-spread, spread);
			Vector2 dir = new Vector2(Mathf.Cos(ang), Mathf.Sin(ang));
			
			DPrtcls.Spawn(DPrtcls.Type.blobsweat, POSITION, scon, dir);
		}
		
		controllable = true;
		plat.canwallslide = true;
		notWrecked = false;
		plat.canmove = true;
		sfx.PlayerGetBackUp();
	}
	
	/// <summary>
	/// PlayerItemSpawner.currentHead is not cleared by LoseHead, so AskAboutHead can still show the
	/// last head after it is dropped.
	/// </summary>
	public void GetHead(PlayerHead head)
	{
		this.head = head;
		
		if (onHeadPickup != null)
			onHeadPickup(head.gameObject);
			
		PlayerItemSpawner.currentHead = head;
		
		StateSaver.SetLatestHead(head.mType);
	}
	public void LoseHead()
	{
		// The event fires before the reference is cleared so listeners still get the item.
		if (onHeadDrop != null)
			onHeadDrop(head.gameObject);
			
		head = null;
	}
	
	public void GetGun(Gun gun)
	{
		this.gun = gun;
		sounds.OnGetGun();
		
		if (onGunPickup != null)
			onGunPickup(gun.gameObject);
			
		PlayerItemSpawner.currentGun = gun;

		StateSaver.SetLatestGun(gun.mType);
	}
	public void LoseGun()
	{
		if (onGunDrop != null)
			onGunDrop(gun.gameObject);
		
		gun = null;
	}
	
	public void GetBackpack(Backpack pack)
	{
		backpack = pack;
		
		if (onBackpackPickup != null)
			onBackpackPickup(backpack.gameObject);
			
		PlayerItemSpawner.currentBackpack = pack;
		
		StateSaver.SetLatestBackpack(pack.mType);
	}
	public void LoseBackpack()
	{
		if (onBackpackDrop != null && backpack != null)
			onBackpackDrop(backpack.gameObject);

		backpack = null;
	}
	
	public void OnEmptyGun()
	{
		sfx.PlayerTalk(1);
	}

	private float duckingdirection;
	/// <summary>
	/// Input past ±0.75 counts as stretching: above it is tall, below its negative is ducking.
	/// </summary>
	private const float ducktresh = 0.75f;

	public bool ISSTRECHING
	{
		get { return Mathf.Abs(duckingdirection) > ducktresh; }
	}
	public bool ISTALL
	{
		get { return duckingdirection > ducktresh; }
	}
	public bool ISDUCKING
	{
		get { return duckingdirection < -ducktresh; }
	}
	public bool pickedSomethingUp;
	public bool ALLOWPICKUP
	{
		// Needs a fresh down press that is not a held duck and no pickup already taken during this
		// stretch.
		get { return !pickedSomethingUp && !ISDUCKING && PlayerControls.ReloadOnDown(); }
	}

	/// <summary>
	/// Direction 1 stretches toward (0.8, 1.4) and -1 squats toward (1.2, 0.6); dropping back
	/// within the threshold clears pickedSomethingUp so another pickup can happen.
	/// </summary>
	public void Duck(float direction)
	{
		duckingdirection = direction;

		if (ISSTRECHING)
		{
			Vector2 dscl = new Vector2(1f-direction*0.2f, 1f+direction*0.4f);
			GetComponent<PlatformerAnimations>().SetStretch(dscl.x, dscl.y);
		}
		else
			pickedSomethingUp = false;
	}

	private bool spawnparticle;
	/// <summary>
	/// Shows the last picked-up head's sprite in a bubble, or a question mark if none was ever
	/// picked up.
	/// </summary>
	public void AskAboutHead()
	{
		if (PlayerItemSpawner.currentHead != null)
			ParticleBank.SPAWN.SpeechBubble(scon, PlayerItemSpawner.currentHead.item.scon, true);
		else
			ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.question);
	}
	public void AskAboutGun()
	{		
		if (PlayerItemSpawner.currentGun != null)
			ParticleBank.SPAWN.SpeechBubble(scon, PlayerItemSpawner.currentGun.item.scon, true);
		else
			ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.question);
	}
	public void AskAboutBackpack()
	{
		if (PlayerItemSpawner.currentBackpack != null)
			ParticleBank.SPAWN.SpeechBubble(scon, PlayerItemSpawner.currentBackpack.item.scon, true);
		else
			ParticleBank.SPAWN.SpeechBubble(scon, SpeechSubjectBubble.SpeechBubbleType.question);
	}
}
