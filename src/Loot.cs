/*
 * Drives a dropped pickup from being tossed out to being collected. Untriggered, it falls with
 * growing weight or wobbles while a combo is active, and it shrinks away after lying grounded for
 * 5–6 seconds. Each frame it looks for the closest player within radius. Trigger then picks a
 * target, through SetTargetItem or the player, deactivates physics and kicks the item, which
 * afterwards homes on the target and fires OnPickup on arrival. A BeforeLookingForPlayer handler
 * can cancel a frame's search through InteruptLookNow.
 */
using UnityEngine;

public class Loot : MonoBehaviour
{
	public float radius = 1f;
	public float timebeforeFall = 25f;
	public bool willFadeAway = true;
	[Header("settings: ")]
	public bool staysInPlace;
	public bool diesOnPickup = true;


	[Header("dont  touch: ")]

	public SoundEffectsBank sfx;

	public PhysicsObject phys;
	public SCON scon;
	public FlickeringColor flicker;

	/// <summary>
	/// The item counts as triggered once physics is inactive, which Trigger sets.
	/// </summary>
	bool PICKEDUP
	{
		get { return !phys.Active; }
	}

	public Player player;

	public GameObject targetitem;
	/// <summary>
	/// Set in OnTarget. Once true, Update does nothing more, which matters for items that are not
	/// destroyed on pickup.
	/// </summary>
	public bool pickedup;

	LightCreator lights;

	public delegate void LootEvent();
	public event LootEvent OnTrigger;
	public event LootEvent OnPickup;
	public event LootEvent BeforeLookingForPlayer;
	public event LootEvent SetTargetItem;


	Vector2 targetvel;
	float lerpz;


	float curweight;


	float dietimer;

	float sine;

	bool shouldlook;

	public Vector2 suckDir;

	float hidingTimer;

	void Awake()
	{
		sfx = gameObject.AddComponent<SoundEffectsBank>();
		phys = GetComponent<PhysicsObject>();
		flicker = GetComponent<FlickeringColor>();
		lights = GetComponent<LightCreator>();
	}

	public bool customParticles;

	void Start()
	{
		suckDir = Random.insideUnitCircle * 20f;

		scon = GetComponentInChildren<SCON>();
		phys.Activate();
		if (!staysInPlace)
		{
			// Pops out biased upward: a random offset of up to 10 plus 5 straight up.
			phys.VELOCITY = Random.insideUnitCircle * 10f + new Vector2(0f, 5f);
		}
		else
		{
			phys.VELOCITY = Vector2.zero;
		}
		// Weight starts at zero so the toss floats until HandleGravity ramps it.
		curweight = 0f;
		phys.SetWeight(0f);

		dietimer = Random.Range(5f, 6f);

		// A random, far negative phase makes each item's combo wobble differ.
		sine = Random.Range(-999f, -888f);
	}

	void Update()
	{
		if (pickedup)
		{
			return;
		}
		if (PICKEDUP)
		{
			FlyToBackpack();
		}
		else
		{
			LookForPlayer();
			if (!staysInPlace)
			{
				HandleGravity();
			}
			if (willFadeAway)
			{
				Dying();
			}
		}
	}

	void HandleGravity()
	{
		if (StateSaver.COMBO == null || !StateSaver.COMBO.ISACTIVE)
		{
			// Weight rises 10 per second to a cap of 3, so full weight is reached after 0.3 s
			// outside a combo.
			curweight += Time.deltaTime * 10f;
			if (curweight > 3f)
			{
				curweight = 3f;
			}
			phys.SetWeight(Mathf.Max(curweight, 0f));
		}
		else
		{
			sine += Time.deltaTime;
			float curvelz = 0f;
			if (StateSaver.COMBO != null)
			{
				// Only combo time above 0.66 moves the item. For example, TIMEVAL 0.8 gives
				// curvelz 0.14 and a factor of 0.42 on an amplitude of 12±8, while at 0.66 or
				// below the target velocity is zero.
				curvelz = StateSaver.COMBO.TIMEVAL - 0.66f;
			}
			float ampx = (12f + Mathf.Sin(sine * 10f) * 8f) * Mathf.Max(curvelz * 3f, 0f);

			phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, new Vector2(Mathf.Sin(28.4124f * sine) * ampx * 0.941f,
				Mathf.Sin(30.412415f * sine) * ampx), 6f * Time.deltaTime);
		}
	}

	void Dying()
	{
		// The countdown runs only while grounded. Past zero the item shrinks, and it is destroyed
		// once its scale is below 0.1.
		if (phys.GROUNDED)
		{
			dietimer -= Time.deltaTime;
			if (dietimer < 0f)
			{
				scon.SetScaleTarget(0f, 0f, -1f);
				if (scon.Scale.x < 0.1f)
				{
					DPrtcls.Spawn(DPrtcls.Type.sweat, transform.position, scon, Random.insideUnitCircle);
					lights.Die();
					Destroy(gameObject);
				}
			}
		}
	}

	void FlyToBackpack()
	{
		if (targetitem == null)
		{
			return;
		}
		if (phys == null)
		{
			return;
		}
		Vector2 targetpos = (Vector2)targetitem.transform.position;
		Vector2 dir = targetpos - phys.POSITION;

		// lerpz grows 20 per second (see below), so steering starts soft and tightens toward a
		// velocity of 15 along the direction to the target.
		targetvel = Vector2.Lerp(targetvel, dir.normalized, lerpz * Time.deltaTime);

		phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, targetvel * 15f, lerpz * Time.deltaTime);

		scon.SetRotationTarget(dir, 0.2f);
		scon.SetRotationAngle(Mathf.Atan2(dir.y, dir.x));
		// OnTarget fires within 0.25 units of the target.
		if (dir.magnitude < 0.25f)
		{
			OnTarget();
		}
		lerpz += Time.deltaTime * 20f;

		// While time is nearly frozen in a cinematic, scaled deltas vanish, so the item is moved
		// with unscaled time at a speed that grows 6 per second.
		if (Time.timeScale < 0.001f && GameControls.CINEMATIC)
		{
			phys.POSITION += dir.normalized * Time.unscaledDeltaTime * hidingTimer;
			transform.position = phys.POSITION;
			hidingTimer += Time.unscaledDeltaTime * 6f;
		}
	}

	void OnTarget()
	{
		if (OnPickup != null)
		{
			OnPickup();
		}
		// Default burst particles are skipped when a subscriber supplies its own or the game is
		// hidden by a scene transition.
		if (!customParticles && !SceneTransition.GAMEHIDING)
		{
			DPrtcls.Spawn(1, DPrtcls.Type.sweat, transform.position, scon, new Vector2(0f, 1.5f));
			DPrtcls.Spawn(3, DPrtcls.Type.blood, transform.position, scon, -phys.VELOCITY);
			DPrtcls.Spawn(3, DPrtcls.Type.flare, transform.position, scon, Vector2.up);
		}

		pickedup = true;

		sfx.LootPickupSwoosh();

		if (diesOnPickup)
		{
			lights.Die();
			Destroy(gameObject);
		}

	}

	public void InteruptLookNow()
	{
		shouldlook = false;
	}

	void LookForPlayer()
	{
		// Reset every frame so that an interrupt applies only to the current search.
		shouldlook = true;
		if (BeforeLookingForPlayer != null)
		{
			BeforeLookingForPlayer();
		}
		if (shouldlook)
		{
			// dist is passed by ref and compared against radius after the call.
			float dist = 666f;
			Player p = GameControls.ClosestPlayer(transform.position, ref dist, false);
			if (dist < radius)
			{
				player = p;
				Trigger(p);
			}
		}

	}

	void Trigger(Player p)
	{
		// A SetTargetItem handler replaces the default target, the player object. If targetitem
		// ends up null, nothing happens and the search repeats next frame.
		if (SetTargetItem != null)
		{
			SetTargetItem();
		}
		else
		{
			targetitem = p.gameObject;
		}


		if (targetitem != null)
		{
			phys.Deactivate();
			WaterPhysicsObject w = GetComponent<WaterPhysicsObject>();
			if (w != null)
			{
				w.slowInWater = false;
			}

			// different conditions
			if (phys.GROUNDED) 
			{
				// Grounded items hop mostly upward, 8 up plus up to 4 random. Airborne ones are
				// pushed away from the target, so they swing out before homing back.
				phys.VELOCITY = Random.insideUnitCircle * 4f + new Vector2(0f, 8f);
			}
			else
			{
				Vector2 tpos = (Vector2)targetitem.transform.position;
				Vector2 dir = (phys.POSITION - tpos).normalized;
				phys.VELOCITY = Random.insideUnitCircle * 4f + dir * 8f;
			}

			sfx.LootTriggerSwoosh();

			if (OnTrigger != null)
			{
				OnTrigger();
			}

		}
	}

}
