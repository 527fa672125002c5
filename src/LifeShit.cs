/*
 * Tracks an object's health and reacts when it is hurt, healed or killed. Hurt applies the guards
 * (game visible, invincibility, stun), sprays blood, then HurtMe lowers health, stuns, flashes and
 * may call Die. LateUpdate runs down the stun and flash timers that HurtMe and Stun set. Other
 * components subscribe to the events to react to each outcome. Die may destroy the whole
 * GameObject, after handing its LightCreators off to fade on their own.
 */
using UnityEngine;

public class LifeShit : MonoBehaviour
{
	public delegate void LifeShitHappens();
	[Header("STATS")]
	public bool gethurtwhenstunned = true;
	public bool destroyondeath = true;
	public int health = 3;
	public float hurtcooldown = 0.25f;
	/// <summary>
	/// -1 means unset; Start then copies the inspector health into it. SetHealth overrides both
	/// values together.
	/// </summary>
	int maxhealth = -1;
	public bool invincible = false;
	public event LifeShitHappens OnHurtButInvincible;
	public event LifeShitHappens OnHurt;
	public event LifeShitHappens OnHeadBopped;
	public event LifeShitHappens OnDeath;
	public event LifeShitHappens OnHeal;

	SCON scon;
	Vector2 latestimpactdir;
	float hurttimer = 0;
	float flashtimer = 0;
	public Color flashcolor;
	bool dead = false;
	public bool robot = false;

	public bool STUNNED
	{
		get { return hurttimer > 0; }
		// Setting true restarts the full cooldown; setting false clears it at once.
		set { hurttimer = value ? hurtcooldown : 0; }
	}

	public Vector2 IMPACTDIRECTION
	{
		get { return latestimpactdir; }
		set { latestimpactdir = value; }
	}

	public bool ATFULLHEALTH
	{
		// Before Start runs, maxhealth is still -1, so this is false.
		get { return health == maxhealth; }
	}

	public bool DEAD
	{
		get { return dead; }
		set { dead = value; }
	}

	public int MAXHEALTH
	{
		get { return maxhealth; }
	}

	public int HEALTH
	{
		get { return health; }
	}

	public string HEALTHSTRING
	{
		get
		{
			return health + " / " + maxhealth + " hp";
		}
	}

	public bool FLASHING
	{
		get { return flashtimer > 0; }
	}

	void Start()
	{
		scon = GetComponentInChildren<SCON>();

		if (maxhealth == -1)
		{
			maxhealth = health;
		}
	}

	/// <summary>
	/// Stun and flash timers run down here. While flashing, flashcolor is pushed to the SCON every
	/// frame.
	/// </summary>
	void LateUpdate()
	{
		if (STUNNED)
		{
			hurttimer -= Time.deltaTime;
		}
		if (FLASHING)
		{
			flashtimer -= Time.deltaTime;
			if (scon != null)
			{
				scon.SetColors(flashcolor);
			}
		}
	}

	public void SetHealth(int amount)
	{
		health = maxhealth = amount;
	}

	public bool Hurt(Vector2 impactDirection)
	{
		return Hurt(impactDirection, Vector2.zero);
	}

	/// <summary>
	/// Returns true only when a hit landed. The impact direction is stored even when the hit is
	/// then refused for invincibility or stun.
	/// </summary>
	public bool Hurt(Vector2 impactDirection, Vector2 impactposoffset)
	{
		if (!SceneTransition.GAMEVISIBLE)
		{
			return false;
		}

		latestimpactdir = impactDirection;
		if (invincible)
		{
			if (OnHurtButInvincible != null)
				OnHurtButInvincible();
			return false;
		}
		if (STUNNED && !gethurtwhenstunned)
		{
			return false;
		}
		if (scon != null && scon.FLICKER != null)
		{
			// Blood sprays opposite the impact direction, away from the hit.
			BloodSplatter(-impactDirection);
		}
		HurtMe(impactposoffset);
		return true;
	}

	void HurtMe(Vector2 pos)
	{
		if (!SceneTransition.GAMEVISIBLE)
		{
			return;
		}

		if (invincible)
		{
			if (OnHurtButInvincible != null)
				OnHurtButInvincible();
			return;
		}
		if (STUNNED && !gethurtwhenstunned)
		{
			return;
		}
		// Health is clamped so it never goes below 0.
		health--;
		if (health < 0)
		{
			health = 0;
		}
		// Stun comes before Die or OnHurt, so STUNNED is already true when subscribers run.
		Stun();

		if (scon != null && scon.FLICKER != null)
		{
			DPrtcls.Spawn(2, DPrtcls.Type.smallexplosion, transform.position, scon);
		}

		if (health <= 0)
		{
			Die();
		}
		else
		{
			InvokeOnHurt();
			
			flashtimer = 0.25f;

			if (scon != null && scon.FLICKER != null)
			{
				// The flash is the base colour shifted by half of (0.5 minus the background
				// intensity). An intensity of 0 adds 0.25 white, 0.5 adds nothing, and anything
				// higher darkens it.
				flashcolor = scon.FLICKER.GenColor(0) + Color.white * 0.5f * (0.5f - COLBOT.ColorIntensity(Camera.main.backgroundColor));
			}
			else if (scon != null)
			{
				flashcolor = scon.GetColor(0) + Color.white * 0.5f * (0.5f - COLBOT.ColorIntensity(Camera.main.backgroundColor));
			}
			else
			{
				flashcolor = Color.black;
			}

			LightCreator lc = GetComponent<LightCreator>();
			if (lc != null)
			{
				// flashtimer is 0.25 here, so the light is pushed for about 0.0625 seconds.
				lc.Push(flashtimer * 0.25f);
			}
		}
	}

	public void InvokeOnHurt() {
		if (OnHurt != null)
			OnHurt();
	}

	public void HeadBop()
	{
		if (OnHeadBopped != null)
			OnHeadBopped();
	}

	public void Stun()
	{
		hurttimer = hurtcooldown;
	}

	/// <summary>
	/// If health turns positive on a dead object, it is revived first. Health is then clamped to
	/// max. OnHeal fires only when the result stays below max: with max 3 and health 2, Heal(1)
	/// reaches 3 and raises no event.
	/// </summary>
	public void Heal(int amount)
	{
		health += amount;

		if (health > 0 && dead)
		{
			ComeBackToLife();
		}
		if (health >= maxhealth)
			health = maxhealth;
		else if (OnHeal != null)
			OnHeal();
	}

	public void Die()
	{
		dead = true;
		if (OnDeath != null)
			OnDeath();
		// With either debug flag set, the object is still marked dead and OnDeath still fires, but
		// there are no effects and no destruction.
		if (!DebugControls.buddhaMode && !DebugControls.debugGodMode)
		{
			if (scon != null && scon.FLICKER != null && CAM.ONSCREEN(transform.position, 2 * Vector2.one))
			{
				BloodSplatter(IMPACTDIRECTION);
				for (int i = 0; i < 5; i++)
				{
					ParticleBank.SPAWN.Smoke(scon, latestimpactdir * 2 + UnityEngine.Random.insideUnitCircle * 10);
				}
			}
			CAM.SHAKE(1f);
			if (destroyondeath)
			{
				// LightCreator.Die makes each LineLight reparent itself to a shared container, so
				// the lights outlive the Destroy below and fade out there.
				LightCreator[] lcs = GetComponentsInChildren<LightCreator>();
				for (int li = 0; li < lcs.Length; li++)
				{
					lcs[li].Push(0.2f);
					lcs[li].Die();
				}

				Destroy(this.gameObject);
			}
		}
	}

	public void ComeBackToLife(int newhealth = 1)
	{
		dead = false;
		// Never lowers health. Reviving with 1 while health is already 2 keeps 2.
		health = Mathf.Max(newhealth, health);
	}

	/// <summary>
	/// dir is normalized, so only its direction steers the particles. Robots throw sparks and
	/// others throw downward flares.
	/// </summary>
	void BloodSplatter(Vector2 dir)
	{
		dir.Normalize();
		Vector2 pos = transform.position;
		DPrtcls.Spawn(5, DPrtcls.Type.blood, pos, scon, dir);
		if (robot)
		{
			DPrtcls.Spawn(3, DPrtcls.Type.spark, pos + UnityEngine.Random.insideUnitCircle * (0.34f), scon, dir);
		}
		else
		{
			DPrtcls.Spawn(3, DPrtcls.Type.flare, pos, scon, Vector2.down * 2);
		}
	}
}
