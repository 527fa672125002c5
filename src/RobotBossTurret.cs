/*
 * Follows a host transform: while one is set it advances an orbit angle, computes a point one unit
 * from the host and keeps its own physics deactivated; without a host its physics is active.
 */
using UnityEngine;

public class RobotBossTurret : MonoBehaviour {
	public Transform host;
	private Vector2 HOSTPOS {
		get { return host.position; }
	}

	private PhysicsObject phys;

	private float sine;
	private void Start () {
		phys = GetComponent<PhysicsObject>();

		sine = -999f;
	}
	private void Update () {
		if (host != null) {
			sine += Time.deltaTime;

			Vector2 tpos = HOSTPOS + new Vector2(Mathf.Cos(sine), Mathf.Sin(sine));

			Vector2 pos = transform.position;

			Vector2 dir = tpos - pos;

			phys.Deactivate();
		}
		else phys.Activate();
	}
	public void SetHost(Transform t) {
		host = t;
	}
}
