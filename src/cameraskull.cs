using UnityEngine;

public class CameraSkull : MonoBehaviour
{
	CameraBrain cam;
	// Use this for initialization
	void Start()
	{
		cam = FindObjectOfType<CameraBrain>();
	}

	// Update is called once per frame
	void Update()
	{
		Vector2 mypos = transform.position;
		Vector2 dis = mypos - GameControls.player.POSITION;
		float mag = dis.magnitude;
		// Takes over the camera every frame while the player is within 10 units.
		if (mag < 10)
		{
			cam.HighjackCamera(mypos);
		}
	}
}
