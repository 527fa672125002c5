/*
 * Once Activate places the carcass and turns on physics, Update eases gravity from 0 toward 6 and
 * pushes pickups and agents away from two points. Falling below y = -4 sets an achievement.
 */
using UnityEngine;

public class RobotKingCarcass : MonoBehaviour {

	public Transform pushpos1;
	public Transform pushpos2;
	Rigidbody2D body;

	void Start () {
		body = GetComponent<Rigidbody2D> ();
	}
	
	void Update () {
		if (!body.isKinematic) {
			
			float mid = body.gravityScale;
			// Moves gravity a fraction 6 * deltaTime of the way to 6 each frame, about a tenth per
			// frame at 60 fps.
			mid = Mathf.Lerp (mid, 6, 6 * Time.deltaTime);
			body.gravityScale = mid;
			
			GameControls.PushOut (GameSettings.SETTINGS.pickupmask, pushpos1.position, 1.8f, 2f, true);
			GameControls.PushOut (GameSettings.SETTINGS.agentmask, pushpos1.position, 1.8f, 2f, true);
			
			GameControls.PushOut (GameSettings.SETTINGS.pickupmask, pushpos2.position, 1.8f, 2f, true);
			GameControls.PushOut (GameSettings.SETTINGS.agentmask, pushpos2.position, 1.8f, 2f, true);
			
			if (body.position.y < -4) {
				SteamHandler.SetAchievement ("get_off_lawn");
			}
			
		}
	}

	public void Activate (Vector2 pos, Quaternion rot) {

		transform.position = pos;
		transform.rotation = rot;

		// body is fetched in Start, so Activate needs Start to have run first.
		body.isKinematic = false;	
		body.gravityScale = 0;

	}
}
