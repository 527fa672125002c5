/*
 * Holds the rotation angle a part should have and the anchor vector it pivots around. LookAt sets
 * an angle and holds it for 0.2 s through pointTimer; otherwise Update eases it back to the idle
 * angle. rotpos is the unit vector for the transform's z angle minus 90°, refreshed in
 * FixedUpdate. ROTPOS scales it by anchorOffset for DAnimBrain's layout.
 */
using UnityEngine;

public class DRttn : MonoBehaviour {

	public float anchorOffset;

	DAnimBrain anim;

	Vector2 idleOffset;
	Vector2 rotpos;

	public float ROTATION
	{
		get
		{
			return rotation;
		}
		set
		{
			rotation = value;
		}
	}

	Vector2 POSITION
	{
		get
		{
			return transform.position;
		}
	}
	/// <summary>
	/// At z 0 this is (0,-1), so an anchorOffset of 0.5 gives (0,-0.5).
	/// </summary>
	public Vector2 ROTPOS{get{return rotpos * anchorOffset;}}
	public Vector2 ANCHORPOSITION{get{return POSITION - ROTPOS;}}
	public Vector2 OFFSET {get{return (idleOffset - rotpos) * anchorOffset;}}
    public Vector2 IDLEOFFSET { get { return idleOffset; } }

	float rotation;
	float idleangle;

	void Awake()
	{
		anim = GetComponent<DAnimBrain>();
		rotation = idleangle = transform.localRotation.eulerAngles.z;
		float tmp = (idleangle - 90) * Mathf.Deg2Rad;

		idleOffset = new Vector2(Mathf.Cos(tmp), Mathf.Sin(tmp));

		CalcRotPos();
	}

	public float startRot;

	void Start()
	{
		// idleangle becomes startRot, while idleOffset keeps the angle authored on the transform.
		idleangle = startRot;
	}

	void FixedUpdate()
	{
		CalcRotPos();
	}

	float pointTimer;

	void Update()
	{

		if(pointTimer < 0)
		{
			// LerpAngle takes the shorter way around, at a factor of 12 × deltaTime.
			rotation = Mathf.LerpAngle(rotation, idleangle, 12*Time.deltaTime);
		}else
		{
			pointTimer -= Time.deltaTime;
		}
	}

	public void CalcRotPos()
	{
		float tmp = (transform.localRotation.eulerAngles.z - 90) * Mathf.Deg2Rad;

		rotpos = new Vector2(Mathf.Cos(tmp), Mathf.Sin(tmp));
	}

	public void LookAt(Vector2 pos, float m = 1)
	{
		Vector2 anchor = ANCHORPOSITION;

		// With m = 1 this points from the target to the anchor. A target to the right gives atan2
		// of 180°, so the angle is 90°, which turns the local down axis toward the target.
		Vector2 direction = ((anchor - pos)*anchorOffset)*m - idleOffset*(1-m);

		// Multiplying by the parent's scale flips the direction when the parent is mirrored.
		Vector2 scale = transform.parent.localScale;

		direction = new Vector2(direction.x * scale.x, direction.y * scale.y);

        float angle = Mathf.Atan2(direction.y, direction.x)*Mathf.Rad2Deg - 90;

		rotation = angle;

		pointTimer = 0.2f;
	}

	public void RotateTowards(Vector2 dir)
	{
		float tmp = rotation * Mathf.Deg2Rad;

		Vector2 p = new Vector2(Mathf.Cos(tmp), Mathf.Sin(tmp));

		p = Vector2.Lerp(p, dir, 12 * Time.deltaTime);

		p = dir;

		// Subtracting 90 turns the local up axis along dir.
		rotation = Mathf.Atan2(p.y, p.x) * Mathf.Rad2Deg - 90;
	}

	public void SetRotation(float r)
	{
		rotation = r;
	}

	public Vector2 AdjustedLocPos(Vector2 lp)
	{
		// OFFSET is the gap between the idle and current anchor vectors, scaled by anchorOffset.
		return lp - OFFSET;
	}
}
