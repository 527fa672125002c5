/*
 * Turns the turret head and keeps its hitbox in place. Setup registers its animations, and creates
 * a trigger circle collider of radius 0.4 with an EnemyHitbox on the parent's layer. Update eases
 * the sprite up, follows the rotation with the hitbox, and shows the hurt flash. SetDirection
 * starts a rotation and reports whether the target lies within the range allowed against the
 * surface normal. Pushback gives the recoil after a shot.
 */
using UnityEngine;

public class ShootingTurretHead : MonoBehaviour {

	public SCON scon;
	RobotBase robot;
	ShootingTurret parent;
	EnemyHitbox hitbox;
	LifeShit lifeshit;
	Vector2 direction;
	Vector2 hitboxdir;
	Vector2 spritepos;

	/// <summary>
	/// Current facing, taken from the sprite's rotation rather than the requested direction.
	/// </summary>
	public Vector2 DIRECTION { get { return scon.ROTATION.normalized; } }

	public void Setup (ShootingTurret parent, SCON scon) {
		this.parent = parent;
		this.scon = scon;
		lifeshit = parent.GetComponent<LifeShit>();

		scon.AddAnimation("charging", 6, 6, true);
		scon.AddAnimation("idle", 0, 6, true);

		scon.FLICKER.myColor = FlickeringColor.GameColors.ENEMY;
		robot = parent.gameObject.GetComponent<RobotBase>();

		GameObject hit = new GameObject("hitbox");
		hit.transform.SetParent(transform, false);
		CircleCollider2D col = hit.AddComponent<CircleCollider2D>();
		col.radius = .4f;
		col.isTrigger = true;
		hitbox = hit.AddComponent<EnemyHitbox>();
		hitbox.autoPosition = false;
		hitbox.isActive = true;
		hitbox.boppable = true;

		hit.layer = parent.gameObject.layer;
		gameObject.layer = parent.gameObject.layer;
	}

	void Update () {

		spritepos = Vector2.Lerp(spritepos, new Vector2(0f, .84f), 6f * Time.deltaTime);
		scon.SetSpritePositions(spritepos + robot.SPRITEPOS);
		
		hitbox.SetPosition(scon.ROTATION.normalized);

		scon.FLICKER.active = (!lifeshit.FLASHING);
		if (lifeshit.FLASHING) {
			scon.FLICKER.active = false;
			scon.SetColors(lifeshit.flashcolor);
		}
	}

	public bool SetDirection (Vector2 direction, float lerpz = .2f) {

		scon.SetRotationTarget(direction, lerpz);

		float offset = Mathf.PI * 0.5f;

		float angle = Mathf.Atan2(direction.y, direction.x);
		float toAngle = Mathf.Atan2(parent.phys.LATESTSURFACE.normal.y, parent.phys.LATESTSURFACE.normal.x);

		float mod = angle - toAngle;
		// Both angles come from Atan2 in radians, so the difference is wrapped in radians.
		mod = Mathf.Repeat(mod + Mathf.PI, 2f * Mathf.PI) - Mathf.PI;

		// Returns true when the wrapped difference from the surface normal is below π/2. Every
		// negative difference passes this test.
		if (mod < offset) {
			this.direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
			Debug.DrawRay(transform.position, this.direction, Color.magenta);
            hitboxdir = new Vector2(Mathf.Cos(angle + toAngle - offset), Mathf.Sin(angle + toAngle - offset));
			
			return true;
		}
		return false;
	}

	public void Pushback () {
		// Halving spritepos makes the head dip, and Update eases it back up to 0.84.
		spritepos *= .5f;
		scon.SetScale(1.2f, .8f);
		// Sets the rotation target to the current rotation, which cancels any turn in progress.
		scon.SetRotationTarget(scon.ROTATION);
	}
}
