/*
 * Each frame while not DEAD, reads PlatformerBrain state and drives the child SCON: it mirrors the
 * sprite by facing, eases a squash-and-stretch scale back to one, and picks the animation clip,
 * spawning sweat when the clip changes. Landing, wall-hit and jump events, subscribed in Start,
 * push the scale toward stretch targets through SetStretch.
 */
using UnityEngine;

public class PlatformerAnimations : MonoBehaviour 
{
	private Player p;
	private SCON scon;
	private PlatformerBrain plat;
	private LifeShit life;
	/// <summary>
	/// Starts at zero, so the sprite grows from nothing toward full size over the first frames.
	/// </summary>
	private Vector2 scale;
	/// <summary>
	/// Grace timers refreshed to plat.statedelay on contact and counted down otherwise, so ground
	/// and wall clips keep playing briefly after contact ends; a jump forces both to -1 at once.
	/// </summary>
	private float groundedtimer;
	private float walledtimer;
	private float spritepos;

	private float sweattimer;

	private void Start () 
	{
		p = GetComponent<Player>();
		plat = GetComponent<PlatformerBrain>();
		life = GetComponent<LifeShit>();
		scon = GetComponentInChildren<SCON>();

		plat.OnLanded += OnLanded;
		plat.OnHitWall += OnHitWall;
		plat.OnJumped += OnJumped;

		plat.OnLanded += LoadIdleAnimation;
		plat.OnStopMoving += LoadIdleAnimation;
	}

	private void Update () 
	{
		if (!life.DEAD)
		{
			HandleFacingDirection();
			
			// Frame-rate scaled easing: at 60 fps t is 0.1, closing a tenth of the gap each frame.
			scale = Vector2.Lerp(scale, Vector2.one, 6*Time.deltaTime);

			HandleAnimations();

			if (groundedtimer > -0.1f)
				groundedtimer -= Time.deltaTime;
			if (walledtimer > -0.1f)
				walledtimer -= Time.deltaTime;
			
			// Keeps the sprite offset in step with its vertical scale: Scale.y 1.4 gives 0.352,
			// Scale.y 0.5 gives -0.08.
			spritepos = 0.16f + 0.48f * (scon.Scale.y-1);
			scon.SetSpritePositions(new Vector2(0, spritepos));
						
			if (sweattimer > -1f)
				sweattimer -= Time.deltaTime;
		}
	}
	private void HandleFacingDirection()
	{
		if (plat.walldir != 0)
		{
			scon.SetScaleTarget(plat.walldir);
			scon.SetScale(scale.x*plat.walldir, scale.y);
		}
		else
		{
			int facing = -1;
			if (plat.facingright)
				facing = 1;
			
			scon.SetScaleTarget(facing);
			scon.SetScale(scale.x*facing, scale.y);
		}
	}
	private void HandleAnimations()
	{
		if (plat.grounded)
			groundedtimer = plat.statedelay;
		if (plat.walldir != 0)
			walledtimer = plat.statedelay;
		
		if (plat.jumping)
		{
			groundedtimer = -1;
			walledtimer = -1;
		}
		
		// The timers above still update while input is disabled; only clip selection stops.
		if (!PlayerControls.allowInput)
			return;
				
		if (plat.canmove || p.notWrecked)
		{
			// Name before this frame's load; if it differs afterwards the clip changed, and that
			// is when sweat spawns.
			string animname = scon.ANIMNAME;
			
			if (life.STUNNED && scon.Contains("hurt"))
			{
				scon.LoadAnimation("hurt");
			}
			else if (plat.grounded || groundedtimer > 0)
			{
				if (plat.moving)
				{
					// With movespeed 6, speeds above 3 play run and slower ones play walk.
					if (plat.VELOCITY.magnitude > plat.movespeed*0.5f)
					{
						scon.LoadAnimation("run");
						if (animname != scon.ANIMNAME)
						{
							Sweat(-plat.LOOKDIR, 1);
						}
					}
					else
						scon.LoadAnimation("walk");
				}
				else
				{
					scon.LoadAnimation("idle");
					
					if (animname != scon.ANIMNAME)
					{
						Sweat(plat.LOOKDIR, 1);
					}
				}
			}
			else if (plat.walldir != 0 || walledtimer > 0)
			{
				scon.LoadAnimation("wall");
				
				if (animname != scon.ANIMNAME)
				{
					Sweat(plat.walldir, 1);
				}
			}
			else if (plat.body.velocity.y < -2.5f)
			{
				scon.LoadAnimation("fall");
				
				if (animname != scon.ANIMNAME)
				{
					Sweat(-plat.LOOKDIR, 1);
				}
			}
			else if (plat.body.velocity.y > 2.5f)
			{
				scon.LoadAnimation("jump");
			}
			else
			{
				scon.LoadAnimation("air");	
			}
		}
		else
		{
			// && binds tighter than ||, so this means grounded out of water, or on water ground.
			if (plat.GROUNDED && !plat.swimming.INWATER || plat.swimming.ONWATERGROUND)
			{					
				scon.LoadAnimation("dead");
				
				if (plat.lastSurface != null)
				{
					scon.SetRotationFully(plat.lastSurface.normal);
				}
				else
					scon.SetRotationFully(Vector2.up);
				
			}	
			else
			{
				scon.LoadAnimation("deadfalling");
				scon.SetRotationFully(-plat.VELOCITY);
			}
		}
	}
	
	public void SetStretch(float x, float y)
	{
		scale = Vector2.Lerp(scale, new Vector2(x,y), 24*Time.deltaTime);
	}
	
	private void LoadIdleAnimation()
	{
		if (plat.canmove)
			scon.LoadAnimation("idle", true);
	}
	
	private void OnLanded()
	{
		// Only falls with more than 0.25 s of airtime squash the sprite.
		if (plat.airtime > 0.25f)
		{
			SetStretch(1.6f, 0.5f);
		}
	}
	private void OnJumped()
	{
		SetStretch(1.1f, 1.4f);
	}
	private void OnHitWall()
	{
		SetStretch(0.7f, 1.5f);
	}

	/// <summary>
	/// At most one burst per 0.1 s, and only while the combo is above zero; Random.Range(1, 3)
	/// gives 1 or 2 particles, each aimed along (x, y) with up to 0.7 of random spread.
	/// </summary>
	private void Sweat(float x, float y)
	{						
		if (sweattimer < 0 && StateSaver.COMBO.CURRENT > 0)
		{
			sweattimer = 0.1f;
			int amt = Random.Range(1, 3);	
			Vector2 pos = this.transform.position;
			for (int i = 0; i < amt; i++)
			{
				Vector2 dir = (new Vector2(x, y)).normalized + Random.insideUnitCircle*0.7f;
				
				DPrtcls.Spawn(DPrtcls.Type.straightsweat, pos + Vector2.up*0.26f, scon, dir);
			}
		}
	}
}
