/*
 * Gives its object a light by creating a child LineLight in Awake and forwarding size, colour,
 * push and death calls to it. A coroutine refreshes the colour from the SCON every 0.1 to 0.2
 * seconds. For non-player lights, LateUpdate enlarges the light as the player gets closer. DEAD
 * turns true once the LineLight has destroyed itself.
 */
using UnityEngine;
using System.Collections;

public class LightCreator : MonoBehaviour
{
	public int n = 4;
	public float lightupspeed = 0.01f;
	public float lightRadius = 2;
	public float lightRadiusMod = 0.75f;
	public float checkDelay = 0.16f;
	public bool shouldGetSconColor = false;
	public bool isPlayer = false;
	bool dead = false;
	bool dim = false;
	public bool DEAD
	{
		get
		{
			if (mylight != null)
			{
				return false;
			}
			return true;
		}
	}
	public bool DIMMED
	{
		get
		{
			return dim;
		}
	}
	public float RADIUS
	{
		get
		{
			return lightRadius;
		}
	}

	LineLight mylight;
	SCON scon;

	void Awake()
	{
		// Overrides any inspector value, so colour polling is always on at first.
		shouldGetSconColor = true;
		GameObject lightin = new GameObject("linelight");
		mylight = lightin.AddComponent<LineLight>();
		mylight.SetSize(lightRadius, 0);
		mylight.lightupspeed = lightupspeed;
		mylight.transform.parent = transform;
		mylight.isplayer = isPlayer;

		scon = GetComponentInChildren<SCON>();
		StartCoroutine("SetColor");
	}

	void Start()
	{
		if (scon == null)
		{
			scon = GetComponentInChildren<SCON>();
		}
	}

	void LateUpdate()
	{
		// A Dim call only lasts while the object's scale is near zero; any visible scale clears it
		// on the next frame.
		if (transform.localScale.magnitude > 0.01f)
		{
			dim = false;
		}

		mylight.circleCheckDelay = checkDelay;

		if (isPlayer == false)
		{
			Vector2 lightpos = transform.position;
			// This reads GameControls.player without a null check.
			Vector2 toplayer = GameControls.player.POSITION - lightpos;
			float maglight = toplayer.magnitude;
			float lightonmesturnoff = 20;
			if (maglight < lightonmesturnoff)
			{
				// Within 20 units, the size falls linearly from lightRadius at the player down to
				// a floor of 1. With radius 2 at a distance of 10, 2*10/20 = 1. Beyond 20 units,
				// the last size is kept.
				float lightmul = (lightRadius * (lightonmesturnoff - maglight)) * (1f / lightonmesturnoff);
				if (lightmul < 1)
					lightmul = 1;
				mylight.SetSize(lightmul, 0);
			}
		}
	}

	IEnumerator SetColor()
	{
		// The loop ends for good once Die sets dead, or if no SCON was found in Awake.
		while (!dead && scon != null)
		{
			if (shouldGetSconColor)
			{
				Color toset = scon.GetColor(0);
				SetColor(toset);
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));
		}
	}

	public void Dim()
	{
		dim = true;
	}

	public void SetColor(Color color)
	{
		if (dim)
		{
			// When dimmed, any colour becomes fully transparent.
			color = new Color(0, 0, 0, 0);
		}
		mylight.lightcolor = color;
	}

	public void Die()
	{
		if (!dead)
		{
			mylight.Die();
			dead = true;
		}
	}

	public void Push(float time)
	{
		// Push times are randomized to 80–120% so lights don't switch off in lockstep.
		mylight.Push(time * UnityEngine.Random.Range(0.8f, 1.2f));
	}
	public void SetSize(float basesize, float indexmod = 0.5f)
	{
		mylight.SetSize(basesize, indexmod);
	}

	public void SetPosition(Vector2 pos)
	{
		mylight.transform.position = pos;
	}
}
