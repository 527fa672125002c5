/*
 * Runs the player's death sequence. Unless debug god mode is on, OnDeath stops time, turns the
 * level black and white and records the death. Update then plays the dead animations and eases
 * time back to normal after a short freeze. After three real seconds, Update turns the colliders
 * into triggers so the body drops through. When the player is ankhed, AnkhEffect revives them
 * after one second, destroys ankh backpacks and restarts the state.
 */
using UnityEngine;

public class DeathEffect : MonoBehaviour
{
	Player player;
	LifeShit life;
	LightCreator lights;
	CircleCollider2D[] circ;
	SoundEffectsBank sfx;
	float freezetime;

	float deadlandtimer = 0.0f;
	float droptimer = 0.0f;

	// Use this for initialization
	void Awake()
	{
		player = GetComponent<Player>();
		life = GetComponent<LifeShit>();
		lights = GetComponent<LightCreator>();
		circ = GetComponents<CircleCollider2D>();
	}

	void Start()
	{
		life.OnDeath += OnDeath;

		sfx = GetComponent<SoundEffectsBank>();

		Reset();
	}

	public void Reset()
	{
		droptimer = 0;
		deadlandtimer = 0;
		freezetime = 0.1f;
		activated = false;
	}

	// Update is called once per frame
	void Update()
	{
		if (activated && !GameControls.god.gameispaused)
		{
			// Unscaled time is used because OnDeath sets timeScale to 0, which would otherwise
			// stop these timers.
			droptimer += Time.unscaledDeltaTime;
			if (droptimer > 3)
			{
				//dead shit
				if (!circ[0].isTrigger)
				{
					foreach (var c in circ)
						c.isTrigger = true;
				}
				deadlandtimer += Time.deltaTime;
			}

			if (droptimer > 1 && Player.ANKHED)
			{
				AnkhEffect();
			}

			if (life.DEAD)
			{
				player.plat.canmove = false;

				// Once the colliders are triggers, the body falls through. It plays the
				// non-looping drop animation once, then switches to a looping fall when that
				// animation ends.
				if (circ[0].isTrigger)
				{
					player.scon.SetRotationTarget(Vector2.zero, 0.2f);
					player.scon.SetRotation(Vector2.zero, 180);

					if (player.scon.ANIMNAME == "dead")
					{
						player.scon.LoadAnimation("deaddrop", false);
						player.scon.LOOPING = false;

						sfx.PlayerDroplet();

					}
					else if (player.scon.ONLASTFRAME)
					{
						player.scon.LoadAnimation("deadfalling", true);
						player.scon.LOOPING = true;
					}
				}
				else if ((player.plat.GROUNDED && !player.plat.swimming.INWATER) || player.plat.swimming.ONWATERGROUND)
				{
					player.scon.LoadAnimation("dead", true);
					player.scon.SetRotationFully(player.plat.lastSurface.normal);
				}
				else
				{
					player.scon.LoadAnimation("deadfalling", true);
					player.scon.SetRotationFully(-player.plat.VELOCITY);
				}

				freezetime -= Time.unscaledDeltaTime;
				if (freezetime < 0)
				{
					// A factor of unscaledDeltaTime closes about 1/60 of the gap per 60 fps frame.
					// Snapping at 0.9 skips the slow tail.
					Time.timeScale = Mathf.Lerp(Time.timeScale, 1, 1 * Time.unscaledDeltaTime);
					if (Time.timeScale > 0.9f)
						Time.timeScale = 1.0f;
				}
			}
		}
		// When death did not activate the sequence, as in god mode, a grounded dead player lies
		// down and any key revives them.
		if (!activated && player.life.DEAD)
		{
			if (player.plat.GROUNDED)
			{
				if (PlayerControls.AnyKey())
				{
					player.life.ComeBackToLife(1);
					player.OnYourFeet();
				}
				player.scon.LoadAnimation("dead", true);
			}
			else
			{
				player.scon.LoadAnimation("deadfalling", true);
			}
		}
	}

	void OnDeath()
	{
		if (!DebugControls.debugGodMode && !DebugControls.debugGodMode)
		{
			activated = true;
			StateSaver.AddDeath();
			StemHandler.PlayerDeath();
			LevelSettings.SETTINGS.blackAndWhite = true;
			Time.timeScale = 0;

			LineLight[] linelights = GetComponentsInChildren<LineLight>();
			if (linelights != null)
			{
				foreach (var light in linelights)
				{
					light.Push(0.1f);
				}
			}
		}

	}

	bool activated = false;


	void AnkhEffect()
	{
		SteamHandler.SetAchievement("ankh");

		player.life.ComeBackToLife(1);
		player.OnYourFeet();
		activated = false;
		player.ankhed = false;
		// Invoke finds FreezeFrame by its name, so renaming that method breaks this call.
		Invoke("FreezeFrame", 0.1f);
		StemHandler.Nothing();
		Vector2 ppos = player.POSITION + Vector2.up * 3;

		DPrtcls.Spawn(DPrtcls.Type.ankhused, ppos, player.scon);
		DPrtcls.Spawn(DPrtcls.Type.bigexplosion, ppos, player.scon);
		DPrtcls.Spawn(3, DPrtcls.Type.smallexplosion, ppos, player.scon);
		DPrtcls.Spawn(5, DPrtcls.Type.bigblood, ppos, player.scon);

		var backpacks = GameObject.FindObjectsOfType<Backpack>();
		for (int i = 0; i < backpacks.Length; ++i)
		{
			if (backpacks[i].mType == Backpack.Type.ankh)
			{
				DPrtcls.Spawn(3, DPrtcls.Type.smallexplosion, backpacks[i].transform.position, player.scon);
				Destroy(backpacks[i].gameObject);
			}

		}

		player.sfx.BackpackUse(Backpack.Type.ankh);
		// Clears the timers and activated, so a later death starts the sequence from the
		// beginning.
		Reset();
	}

	void FreezeFrame()
	{
		Time.timeScale = 0.001f;
	}

}
