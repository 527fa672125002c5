/*
 * Turns a line segment into a thin, rotated box surface. Setup sets position, length, rotation,
 * layer and the ground or wall role, and ground segments get a roof child; SetNormal relies on
 * Setup's start, end and name to orient the surface normal and add visuals.
 */
using UnityEngine;

public class SurfaceBrain : MonoBehaviour {

	public bool ISWALL { get { return name == "Wall"; } }
	public bool ISGROUND { get { return name == "Ground"; } }
	public float collisionRotation;

	public BoxCollider2D box;
	public BoxCollider2D roofbox;
	public Vector2 start;
	public Vector2 end { get { return start + dir * targetlength; } }
	public Vector2 origin { get { return start + dir * targetlength * .5f; } }
	public Vector2 dir;
	public Vector2 surfacenormal;
	public Vector2 normal;
	private float targetlength;
	private bool flipped;
	bool constantTile = false;

	public static Vector2 bottomposition;
	public SurfaceVisuals visuals;
	static GameObject container = null;
	public bool addBoxCollider = true;
	void Awake() {
		if (addBoxCollider)
			box = gameObject.AddComponent<BoxCollider2D>();

		gameObject.tag = "Surface";
	}

	void Update() {
		Debug.DrawRay(start, dir, Color.green);
	}

	public void SetConstantTiles(bool c) {
		constantTile = c;
	}
	public void Setup(Vector2 v1, Vector2 v2) {
		start = v1;
		dir = (v2 - start).normalized;
		targetlength = (v1 - v2).magnitude;
		if (container == null) {
			container = new GameObject("GroundContainer");
		}
		this.transform.parent = container.transform;
		// dir is normalized, so this is the absolute cosine of the angle to the x axis; above 0.4,
		// roughly within 66 degrees of horizontal, the segment counts as ground.
		float h_or_v = Mathf.Abs(Vector2.Dot((end - start).normalized, new Vector2(1, 0)));
		if (h_or_v > .4f) {
			name = "Ground";
			Vector2 off = new Vector2(0, -.1f);
			CreateRoof(start + off, end + off, transform);
			flipped = end.x < start.x ? true : false;
		} else {
			name = "Wall";
			flipped = end.y > start.y ? true : false;
			if (addBoxCollider) {
				box.sharedMaterial = new PhysicsMaterial2D("slippery");
				box.sharedMaterial.friction = 0;
			}
		}
		gameObject.layer = LayerMask.NameToLayer(name);
		transform.position = start + dir * .5f * targetlength;
		// Centred on the midpoint and scaled to length by 0.1. Flipped segments add 180: (0,0) to
		// (-4,0) gives atan2 = 180 and becomes 360.
		transform.localScale = new Vector3(targetlength, .1f, 1);
		float rotation_z = Mathf.Atan2(dir.y, dir.x) / Mathf.PI * 180;
		if (flipped) {
			rotation_z += 180;
		}
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation_z));
		// bottomposition is static, shared by every surface, and only ever lowered here.
		if (bottomposition.y > transform.position.y) {
			bottomposition.y = transform.position.y;
		}
		collisionRotation = gameObject.transform.rotation.eulerAngles.z + 90f;


	}

	private void CreateRoof(Vector2 mp, Vector2 cp, Transform parent) {
		GameObject roof = new GameObject("roof");
		roof.layer = LayerMask.NameToLayer("Roof");
		roof.transform.parent = parent;
		roof.transform.position = new Vector3(0, -1, 0);
		roofbox = roof.AddComponent<BoxCollider2D>();
		roof.tag = "Surface";
	}

	public void SetNormal(Vector2 n) {
		normal = n.normalized;
		Vector2 normalpoint = start - end;
		normalpoint = new Vector2(normalpoint.y, -normalpoint.x);
		// The perpendicular of start minus end is scaled by its dot with n so it faces n's side:
		// (0,0) to (4,0) gives (0,4), so n = (0,-1) yields (0,-1), and an n along the segment
		// yields a zero vector.
		surfacenormal = (normalpoint * Vector2.Dot(n, normalpoint)).normalized;

		GameObject linecontainer = new GameObject("LineContainer");
		linecontainer.transform.parent = this.transform;
		linecontainer.transform.localPosition = Vector2.zero;
		linecontainer.transform.localScale = Vector3.one;
		linecontainer.transform.localRotation = Quaternion.Euler(Vector3.zero);

		visuals = linecontainer.AddComponent<SurfaceVisuals>();

		visuals.Setup(name == "Wall", constantTile);

		if (n.y < -.9f) {
			visuals.PushDownCeilingSprites();
		}
	}
}
