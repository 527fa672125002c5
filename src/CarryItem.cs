/*
 * Lets an item lie loose under physics or ride on the player. A loose item is picked up in Update
 * when the player comes within pickupDistance and pickupCD is DONE. A carried item copies the
 * player's facing, sorting and flicker, and it bobs with a shake wobble. Each frame it is placed
 * at a rotated offset from the player. Drop gives the item back to physics with a throw, and the
 * events let other components react to pickups, drops and bounces.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CarryItem : MonoBehaviour
{
	[Header("Settings")]
	public float pickupDistance = 1.0f;
	/// <summary>
	/// While the item is loose, pickupDistance eases toward this value, so a reach that was changed
	/// for a while drifts back.
	/// </summary>
	public float pickupDistanceTarget = 1.0f;
	public int layeroffset = -1;
	public float shakeamount = 1;
	public float rotationmod = 1;
	public Vector2 defaultrotation = new Vector2(0, 1);
	public Vector2 locposoffset = Vector2.zero;
	public Vector2 shakespeed = new Vector2(35.0f, 20.0f);
	public float dropthrowmod = 1;

	public bool rotateWithCarrier = false;
	public Vector2 offset;

	[Header("dont touch these")]
	public SCON scon;
	public Player player;
	public Vector2 locpos;
	public Vector2 positionoffset;
	public PhysicsObject physics;
	public SoundEffectsBank sfx;
	public Cooldown pickupCD;
	public Cooldown rumbleCD;
	public Cooldown throwCD;
	public int lookdir;
	public bool onAltar;
	LightCreator lights;

	public bool lerpToPosition;

	public delegate void CarryItemEvent();
	public event CarryItemEvent OnBeforePickup;
	public event CarryItemEvent OnPickup;
	public event CarryItemEvent OnDrop;
	public event CarryItemEvent OnHurtDrop;
	public event CarryItemEvent OnBounce;
	public event CarryItemEvent OnBeforeSetLocPos;

	bool canpickup;
	bool underLevel;
	bool onPlayer;
	bool beenOnPlayer;

	public Vector2 POSITION { get { return transform.position; } }
	public bool ONPLAYER { get { return onPlayer; } }
	public bool BEENONPLAYER { get { return beenOnPlayer; } }
	public bool UNDERLEVEL { get { return underLevel; } }

	void Awake()
	{
		physics = GetComponent<PhysicsObject>();
		scon = GetComponentInChildren<SCON>();
		sfx = gameObject.AddComponent<SoundEffectsBank>();
		lights = GetComponent<LightCreator>();

		pickupCD = new Cooldown(0.5f, false);
		canpickup = true;
		rumbleCD = new Cooldown(0.2f, false);
		throwCD = new Cooldown(0.1f, false);
		// Pickup resets throwCD, and Drop does nothing while throwCD is not DONE. This ties how
		// soon a fresh pickup can be dropped to this 0.1 second length.
		throwCD.Stop();

		pickupCD.Reset(-1);
	}

	// Use this for initialization
	void Start()
	{
		// Drop is subscribed to the player's death so a carried item falls off. OnDestroy removes
		// the same handler.
		GameControls.player.life.OnDeath += Drop;
		physics.OnHitSurface += HitSurface;

		shaketimer = -323.0f;
		// An item that starts without a carrier goes to physics at once through Drop.
		if (player == null)
			Drop();
		lookdir = Random.Range(0, 100) < 50 ? 1 : -1;
		lookdir = -1;
		scon.SetScaleFully(lookdir, 1);
	}

	void OnDestroy()
	{
		GameControls.player.life.OnDeath -= Drop;
	}

	void FixedUpdate()
	{
		// While carried, the item mirrors its own transform scale to match the sign of the
		// player's horizontal scale.
		if (ONPLAYER)
		{
			lookdir = 1;
			if (player.scon.Scale.x < 0)
				lookdir = -1;
			transform.localScale = new Vector3(lookdir, 1, 1);
		}
	}

	public void SetLookdir(int ld)
	{
		lookdir = ld;
		transform.localScale = new Vector3(lookdir, 1, 1);
	}

	void Update()
	{
		if (ONPLAYER)
		{
			scon.flicker.alpha = player.scon.flicker.alpha;
			scon.SetSortingLayers(player.scon.SortingLayer + layeroffset, 1);
			scon.FLICKER.GetModifierColorFrom(player.scon.FLICKER);
			lights.Dim();
			scon.FLICKER.myColor = player.scon.FLICKER.myColor;
			scon.FLICKER.hueoffset = player.scon.FLICKER.hueoffset;

			if (!player.WRECKED)
			{
				if (!Shaking())
				{
					// At 18 per second, about 0.3 of the gap closes in each 60 fps frame.
					locpos = Vector2.Lerp(locpos, Vector2.zero, 18.0f * Time.deltaTime);
				}

				//rotation for backpack
				float roa = Mathf.Atan2(defaultrotation.y, defaultrotation.x);

				float pa = 0;
				if (rotateWithCarrier)
				{
					pa = Mathf.Atan2(player.scon.ROTATION.y, player.scon.ROTATION.x * lookdir);
					pa -= Mathf.PI / 2.0f;
				}

				// The final angle adds three parts: the default angle, the carrier's angle when
				// rotateWithCarrier is set, and half of the shake angle. With defaultrotation
				// (0,1) and no carrier or shake, the angle is pi/2, so the item points straight
				// up.
				float shakea = Mathf.Atan2(shakedir.y, shakedir.x) * 0.5f;
				Vector2 sr = new Vector2(Mathf.Cos(roa + pa + shakea), Mathf.Sin(roa + pa + shakea));
				scon.SetRotationFully(sr);
			}
			StayOnPosition();
			lights.isPlayer = true;
		}

		// canpickup is set back to true at the end of every Update. So PreventPickup or a drop
		// only blocks pickup for that frame, and pickupCD provides the longer wait.
		if (!ONPLAYER && canpickup && pickupCD.DONE)
		{
			Player p = GameControls.player;
			// Pickup needs a living player who is accepting input and is either not wrecked or
			// able to get up.
			bool cangetafterlostlife = (p.controls.canGetUp || !p.WRECKED) && !p.life.DEAD && PlayerControls.allowInput;

			float dist = (POSITION - p.POSITION).magnitude;
			
			if (cangetafterlostlife && dist < pickupDistance)
			{
				Pickup(p, dist);
			}
			pickupDistance = Mathf.Lerp(pickupDistance, pickupDistanceTarget, Time.deltaTime * 6);
		}
		throwCD.Count();
		pickupCD.Count();
		canpickup = true;

		if (!rumbleCD.DONE)
		{
			// While a rumble runs, the shake timer is refreshed to 1 each frame, so Shaking bobs
			// at near full strength.
			shaketimer = 1.0f;
			rumbleCD.Count();
		}
	}

	void StopFallingOffScreen()
	{
		Vector2 pos = transform.position;
		// The limit sits 10 units below the level floor. An item below it is clamped there and its
		// physics velocity is cleared.
		float bottom = -10 + LevelSettings.SETTINGS.levelfloor;

		underLevel = false;
		if (pos.y < bottom)
		{
			underLevel = true;
			Vector2 newpos = transform.position;
			newpos.y = bottom;
			transform.position = newpos;
			if (physics.Active)
			{
				physics.VELOCITY = new Vector2(0, 0);
			}
		}
	}

	void StayOnPosition()
	{
		Vector2 playerpos = player.POSITION;
		Vector2 targetpos = locpos;

		// The offset angle is measured from straight up, with x mirrored by lookdir. It is then
		// rotated by the player's angle and scaled back to the offset's length. Example: offset
		// (1,0), lookdir 1 and rotation (0,1) give -pi/2 + pi/2 = 0, so the item sits one unit to
		// the right.
		float decalpha = Mathf.Atan2(-offset.x * lookdir, offset.y);
		float playera = Mathf.Atan2(player.scon.ROTATION.y, player.scon.ROTATION.x);
		targetpos = new Vector2(Mathf.Cos(decalpha + playera), Mathf.Sin(decalpha + playera)) * offset.magnitude;

		// Raises the item by half of the player's extra vertical scale so it stays on a stretched
		// body.
		Vector2 scaleoffset = new Vector2(0, player.scon.Scale.y - 1) * 0.5f;

		if (lerpToPosition)
			transform.position = Vector2.Lerp((Vector2)transform.position, playerpos + targetpos + positionoffset + scaleoffset, 3.0f * Time.deltaTime);
		else
			transform.position = playerpos + targetpos + positionoffset + scaleoffset;
	}

	float shaketimer;
	float jumptimer;
	Vector2 shakedir;

	/// <summary>
	/// shaketimer rises while the grounded player moves or fires a gun, and falls otherwise,
	/// clamped to 0..1. The timer then scales a sine/cosine wobble that sets locpos and shakedir.
	/// The method returns whether the player caused a shake this frame.
	/// </summary>
	bool Shaking()
	{
		bool shaking = false;
		float shakea = shakeamount * 1.1f;
		if (!player.plat.moving)
			shakea = shakeamount * 0.5f;

		if (player.plat.GROUNDED && player.plat.moving)
		{
			if (player.scon.ANIMNAME == "walk")
			{
				shakea = shakeamount * 0.3f;
			}
			// At 10 per second, the timer goes from 0 to full in 0.1 seconds.
			shaketimer = shaketimer + Time.deltaTime * 10.0f;
			shaking = true;
		}
		else if (player.HASGUN && player.gun.ISSHOOTING)
		{
			shaketimer = shaketimer + Time.deltaTime * 10.0f;
			shaking = true;
		}
		else
		{
			shaketimer = shaketimer - Time.deltaTime * 10.0f;
		}

		shaketimer = Mathf.Clamp01(shaketimer);

		Vector2 sspd = shakespeed;
		if (ONPLAYER && player.plat.swimming.INWATER)
			sspd *= 0.2f;

		Vector2 offset = new Vector2(Mathf.Sin(Time.time * sspd.x) * shaketimer * 0.5f, Mathf.Cos(Time.time * sspd.y) * shaketimer);
		// Fires just before locpos is rebuilt, so listeners can change the fields the next line
		// reads.
		if (OnBeforeSetLocPos != null)
			OnBeforeSetLocPos();
		locpos = new Vector2(locposoffset.x * lookdir, locposoffset.y) + (offset + new Vector2(player.plat.LOOKDIR * 0.8f * shaketimer, 0.4f * shaketimer)) * 0.075f * shakea;

		if (!rumbleCD.DONE)
		{
			// This only strengthens shakedir, because locpos was already computed.
			shakea *= 2;
		}

		shakedir = Vector2.right + offset * shakea * rotationmod;

		return shaking;
	}

	/// <summary>
	/// OnBeforePickup runs before the checks, so a listener can call PreventPickup. force skips
	/// both the event and the checks. With lerpToPosition the world position is kept so
	/// StayOnPosition can glide the item in; otherwise the item snaps to the player's origin.
	/// </summary>
	public void Pickup(Player p, float dist, bool force=false)
	{
		scon.SetScaleFully(1, 1);

		player = p;

		bool thiscanpickup = canpickup;
		if (!force && OnBeforePickup != null)
			OnBeforePickup();
		if ((canpickup && pickupCD.DONE) || force)
		{
			if (OnPickup != null)
				OnPickup();
			// player is checked again because an OnBeforePickup listener may have cleared it
			// through PreventPickup.
			if (player != null)
			{
				if (lerpToPosition)
					transform.SetParent(player.transform, true);
				else
				{
					transform.parent = player.transform;
					transform.localPosition = Vector2.zero;
				}
				physics.Deactivate();
				onPlayer = true;
				beenOnPlayer = true;
				onAltar = false;

				throwCD.Reset(-1);
			}
		}
	}

	public void PreventPickup()
	{
		canpickup = false;
		player = null;
	}

	public void Drop()
	{
		Drop(1);
	}

	public void Drop(float dropdir)
	{
		Drop(false, dropdir);
	}

	/// <summary>
	/// onhurt chooses OnHurtDrop over OnDrop. The events and the cooldown apply only while the item
	/// is carried, but PopOff runs either way. The throw is LOOKDIR × dropthrowmod × dropdir; for
	/// example, facing -1 with both factors at 1 gives -1.
	/// </summary>
	public void Drop(bool onhurt, float dropdir = 1)
	{
		if (!throwCD.DONE)
			return;

		if (ONPLAYER)
		{
			if (onhurt && OnHurtDrop != null)
				OnHurtDrop();
			else if (OnDrop != null)
				OnDrop();
			pickupCD.Reset(-1);
			canpickup = false;
		}
		float playerlookdir = 1;
		if (player != null)
			playerlookdir = player.plat.LOOKDIR;
		physics.PopOff(playerlookdir * dropthrowmod * dropdir, 3);
		if (ONPLAYER)
		{
			transform.position = GameControls.player.POSITION;
		}
		onPlayer = false;
	}

	void HitSurface()
	{
		// Only impacts faster than speed 1 count as bounces.
		if (physics.VELOCITY.magnitude > 1)
		{
			if (OnBounce != null)
				OnBounce();
		}
	}


	/// <summary>
	/// Sets and restarts the rumble. While the rumble runs, Update holds shaketimer at 1 and
	/// Shaking doubles the rotation wobble.
	/// </summary>
	public void Rumble(float time = 0.1f, float scale = 1.25f)
	{
		rumbleCD.LENGTH = time;
		rumbleCD.Reset(-1);
		scon.SetScale(scale, scale, -1);
	}

}
