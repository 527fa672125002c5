/*
 * Moves a fairy toward a target. MoveTo eases the stored velocity toward the target plus a small
 * random sideways drift. Update then adds that velocity to the position and turns the fairy to
 * face its horizontal motion.
 */
using UnityEngine;

public class CarryFairyMovement : MonoBehaviour
{
	SCON scon;
	public int lookdir = 666;
	
	public Vector2 POSITION { get { return transform.position; } }

	// Use this for initialization
	void Start ()
	{
		scon = GetComponentInChildren<SCON>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		Move();
	}

	float looktimer;

	void Move()
	{
		// Facing only changes above speed 0.5, so a nearly still fairy does not keep flipping.
		if (vel.magnitude > 0.5f)
		{
			int ld = vel.x > 0 ? 1 : -1;
			if (ld != lookdir)
			{
				lookdir = ld;
				scon.SetScaleTarget(lookdir);
				scon.SetScale(lookdir*1.25f, 0.75f);
			}
		}
		Vector2 newpos = transform.position;
		newpos += vel * Time.deltaTime;
		transform.position = newpos;
	}

	Vector2 vel;
	Vector2 offsetDir;

	public void NewOffsetDir()
	{
		offsetDir = Random.insideUnitCircle;
	}

	public Vector2 MoveTo(Vector2 pos)
	{
		Vector2 tofairy = pos - POSITION;
		float dist = tofairy.magnitude;
		if (dist < 0.25f)
		{
			vel = Vector2.Lerp(vel, Vector2.zero, Time.deltaTime);
		}
		else
		{
			// Example: dist 10 gives a drift weight of min(0.75, 2) = 0.75 and a pull of 10, eased
			// by min(10, 4) × deltaTime.
			vel = Vector2.Lerp(vel, offsetDir * Mathf.Min(0.75f, dist * 0.2f) + tofairy.normalized * Mathf.Min(dist, 12.0f), Mathf.Min(dist, 4.0f) * Time.deltaTime);
		}
		return tofairy;
	}
}
