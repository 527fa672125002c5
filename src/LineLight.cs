/*
 * Lights up surfaces near it. Every checkDelay seconds, and every frame while pushed, it finds
 * colliders on the line mask and calls LightEnter on their SurfaceVisuals for each ring that
 * reaches them. Off-screen non-player lights and hidden scenes are skipped. After Die, it moves to
 * a shared container and shrinks until it destroys itself.
 */
using UnityEngine;

public class LineLight : MonoBehaviour
{
	public float lightupspeed = 0.01f;
	public int index;
	public Color lightcolor = Color.white;
	bool dying = false;
	public bool DYING {
		get {
			return dying;
		}
	}

	/// <summary>
	/// Holds twice the base size passed to SetSize, and is used as the search radius.
	/// </summary>
	float size;

	float pushlines = 0;

	public float circleCheckDelay = 0.16f;
	public float RADIUS
	{
		get
		{
			return size;
		}
	}
	Collider2D[] circles;
	float circleCheckTimer;
	
	public bool isplayer = false;

	static GameObject deadlightcontainer;

	void Start()
	{
		gameObject.layer = LayerMask.NameToLayer("Light");
		transform.localPosition = Vector2.zero;
		// A random start phase spreads the checks of different lights across frames.
		circleCheckTimer = UnityEngine.Random.Range(0f, 0.2f);
		// The overlap query returns at most 256 colliders; any beyond that are ignored.
		circles = new Collider2D[256];
	}

	void Update()
	{
		if (!isplayer && !CAM.ONSCREEN(transform.position, this.size * Vector2.one))
		{
			return;
		}

		if (!SceneTransition.GAMEVISIBLE) {
			return;
		}

		if (dying)
		{
			// Shrinks toward 0 at a frame-rate-scaled rate, and is destroyed once below 0.05.
			size = Mathf.Lerp(size, 0, 6 * Time.deltaTime);
			if (size < 0.05f)
			{
				Destroy(this.gameObject);
			}
		}

		// The push timer stops counting just below -0.1, so it stays negative when idle.
		if (pushlines > -0.1f)
		{
			pushlines -= Time.deltaTime;
		}

		circleCheckTimer -= Time.deltaTime;
		if (circleCheckTimer < 0 || pushlines > 0)
		{
			int n = Physics2D.OverlapCircleNonAlloc(transform.position, RADIUS, circles, GameSettings.SETTINGS.linemask);

			// Dying or near-transparent lights still run the query but light nothing.
			if (!dying && lightcolor.a > 0.01f) {
				for (int i = 0; i < n; i++)
				{
					if (circles[i] != null && circles[i].gameObject != null) {
						SurfaceVisuals sv = circles[i].gameObject.GetComponent<SurfaceVisuals>();
						if (sv != null) {
							float dist = (transform.position - sv.transform.position).magnitude;
							for (int j = 0; j < 4; j++)
							{
								float index = j;
								// Ring j reaches surfaces closer than RADIUS - 0.75j. With RADIUS
								// 4, rings 0 to 3 need distances under 4, 3.25, 2.5 and 1.75.
								if (dist < RADIUS - (index * 0.75f))
								{
									sv.LightEnter(j, this);
									if (pushlines > 0) 
									{
										sv.Push(transform.position);
									}
								}
							}
						}
					}
				}
			}

			circleCheckTimer = circleCheckDelay;
		}
	}

	/// <summary>
	/// Pushes the lightup thing.
	/// </summary>
	/// <param name="time">The amount of time that the lights wil stay on.</param>
	public void Push(float time)
	{
		pushlines = time;
	}

	public void Die()
	{
		// One container is shared by all dying lights, and its zero-gravity Rigidbody2D keeps them
		// from falling.
		if (deadlightcontainer == null) {
			deadlightcontainer = new GameObject("dead lights");
			deadlightcontainer.AddComponent<Rigidbody2D>().gravityScale = 0;
		}
		dying = true;
		transform.parent = deadlightcontainer.transform;
	}

	public void SetSize(float basesize, float indexmod = 0.75f)
	{
		// indexmod is accepted but not used.
		size = basesize * 2;
	}
}
